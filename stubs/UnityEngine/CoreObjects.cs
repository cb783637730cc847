// Stands in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, StateMachineBehaviour), coroutine yields and async operations. EngineHost runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal string _name = "";
		public Object() { }
		public string name
		{
			get => this is Component c && c.go is not null ? c.go._name : _name;
			set { if (this is Component c && c.go is not null) c.go._name = value; else _name = value; }
		}
		static bool Alive(Object o) => o is not null && !o.destroyed;
		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) => !Alive(a) || !Alive(b) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => EngineHost.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, position, rotation);
		public static void Destroy(Object obj) => EngineHost.DestroyLater(obj, 0);
		public static void Destroy(Object obj, float t) => EngineHost.DestroyLater(obj, t);
		public static Object FindObjectOfType(Type type) => EngineHost.Find(type);
		public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.Find(typeof(T));
	}

	public class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, asset;
		/// <summary>
		/// Any tag string and any layer number are accepted here, unlike Unity, which throws for a
		/// tag not defined in the project and reports an error for a layer outside 0 to 31.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) { this.name = name; EngineHost.Register(this, components); }
		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (transform._parent is null || transform._parent.go.activeInHierarchy);
		public void SetActive(bool value) { if (self != value) { self = value; EngineHost.Refresh(this, true); } }
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		internal IEnumerable<Component> Below(bool all) =>
			!all && !activeInHierarchy ? Enumerable.Empty<Component>() : comps.Concat(transform.kids.SelectMany(k => k.go.Below(all)));
		public T GetComponentInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below(includeInactive).OfType<T>().ToArray();
		public T AddComponent<T>() where T : Component => (T)EngineHost.Add(this, typeof(T));
		public Component AddComponent(Type componentType) => EngineHost.Add(this, componentType);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		// on: enabled; awoken: Awake called; live: OnEnable called (and no OnDisable since); listed: in the update list
		internal bool on = true, awoken, live, started, listed;
		public bool enabled { get => on; set { if (on != value) { on = value; EngineHost.Refresh(go, false); } } }
		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCo(this, routine);
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCo(this, routine);
		public void StopAllCoroutines() => EngineHost.StopCo(this, null);
		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
	}

	public class ScriptableObject : Object
	{
		internal bool awoken;
		public ScriptableObject() { EngineHost.NewAsset(this); }
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)EngineHost.New(type);
			EngineHost.WakeAsset(so);
			return so;
		}
	}

	/// <summary>State callbacks come from the host (EngineHost.EnterState/UpdateState/ExitState).</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int kind, frame; // kind: 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
		internal float wake;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Loads complete at once.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}

namespace UnityEngine.Experimental.Director
{
	public struct AnimatorControllerPlayable { }
}
