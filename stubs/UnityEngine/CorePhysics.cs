// Stands in for the Unity engine: physics (no colliders are simulated: queries find nothing, contacts come from
// the host; CharacterController moves over flat ground at y = 0) and the Animator (parameters and current
// state; state callbacks come from the host).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool CheckSphere(Vector3 position, float radius) => false;
		public static bool Linecast(Vector3 start, Vector3 end) => false;
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	/// <summary>Made by the host (EngineHost.Collide): the other collider and the relative velocity.</summary>
	public class Collision
	{
		public Collision(Collider other, Vector3 relativeVelocity) { collider = other; this.relativeVelocity = relativeVelocity; }
		public Collider collider { get; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Vector3 relativeVelocity { get; }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>Keeps its velocities; nothing integrates them.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1;
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / mass
				: force * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1);
		}
	}

	/// <summary>Moves its transform over flat ground at y = 0: it cannot sink below it and is grounded on it.</summary>
	public class CharacterController : Collider
	{
		float fall;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public void Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			isGrounded = to.y <= 0;
			if (isGrounded) { to.y = 0; fall = 0; }
			transform.position = to;
			velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
		}
		/// <summary>Moves at speed (units per second) on the ground plane; y is ignored and gravity applied.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			fall += Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, fall, speed.z) * Time.deltaTime);
			return isGrounded;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
	}

	/// <summary>Keeps parameters and the current state. CrossFade sets the state; EngineHost.EnterState/UpdateState/ExitState
	/// deliver the state callbacks to the behaviours EngineHost.AttachBehaviour attached.</summary>
	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal readonly Dictionary<string, List<StateMachineBehaviour>> smbs = new Dictionary<string, List<StateMachineBehaviour>>();
		internal string state = "";
		internal float normalizedTime;
		internal int layer;
		public bool applyRootMotion { get; set; }

		T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetTrigger(string name) => parameters[name] = true;
		public int GetInteger(string name) => Get<int>(name);
		public float GetFloat(string name) => Get<float>(name);
		public bool GetBool(string name) => Get<bool>(name);
		/// <summary>Host-side read: whether the trigger was set.</summary>
		public bool GetTrigger(string name) => Get<bool>(name);
		public void CrossFade(string stateName, float transitionDuration) { state = stateName; normalizedTime = 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state, normalizedTime = normalizedTime };
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour => smbs.Values.SelectMany(l => l).OfType<T>().ToArray();
		internal StateMachineBehaviour[] Behaviours(string state) => smbs.TryGetValue(state, out var l) ? l.ToArray() : new StateMachineBehaviour[0];
	}
}
