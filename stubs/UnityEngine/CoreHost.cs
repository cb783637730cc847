// Stands in for the Unity engine's player loop: object registry, lifecycle messages by reflection (Awake,
// OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, ...), coroutines, Invoke, deferred
// Destroy, scene loading, and the host API (EngineHost) that example/ and tests/ drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static readonly List<GameObject> objects = new List<GameObject>(); // creation order; scene objects and prefabs
		static readonly List<Behaviour> live = new List<Behaviour>(), toStart = new List<Behaviour>();
		static readonly List<Coroutine> cos = new List<Coroutine>();
		static readonly List<(MonoBehaviour b, string method, float at, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
		static readonly List<(Object o, float at)> timed = new List<(Object, float)>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static List<GameObject> buildObjs; // non-null while BuildScene's build runs
		static List<ScriptableObject> buildAssets;
		static int hold; // > 0: lifecycle waits (building, cloning, filling)
		static int? sceneToLoad;
		internal static Touch[] touches = new Touch[0];
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), keysUpNext = new HashSet<KeyCode>();

		/// <summary>SceneManager.LoadScene(i): at the end of the frame every scene object is destroyed, then this runs inside BuildScene.</summary>
		public static Action<int> SceneLoader;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Every Error, Exception and Assert logged.</summary>
		public static List<string> Errors = new List<string>();
		/// <summary>When true Debug.Log does not print (warnings and errors still do).</summary>
		public static bool Quiet;
		/// <summary>Every URL passed to Application.OpenURL.</summary>
		public static List<string> OpenedURLs = new List<string>();

		static bool Building => buildObjs != null;

		// ---------------------------------------------------------------- host API

		/// <summary>Objects created inside build wait; then unset serialized fields are filled and Awake/OnEnable
		/// run for the active ones in creation order. Start comes with the next Frame.</summary>
		public static void BuildScene(Action build)
		{
			if (Building) { build(); return; }
			buildObjs = new List<GameObject>(); buildAssets = new List<ScriptableObject>();
			hold++;
			List<GameObject> gos = buildObjs;
			List<ScriptableObject> assets = buildAssets;
			try { build(); }
			finally
			{
				buildObjs = null; buildAssets = null;
				try { Fill(gos, assets); }
				finally { hold--; }
			}
			foreach (var so in assets) WakeAsset(so);
			foreach (var g in objects.ToArray()) Refresh(g, false);
		}

		/// <summary>Takes obj's GameObject out of the scene as an asset: no lifecycle, not found by FindObjectOfType,
		/// still filled; Instantiate of it makes live clones.</summary>
		public static T Prefab<T>(T obj) where T : Object
		{
			var g = obj as GameObject ?? (obj as Component)?.go;
			if (g is null || g.asset) return obj;
			g.transform.Attach(null);
			var all = Tree(g).ToList();
			foreach (var x in all) { x.asset = true; foreach (var c in x.comps) { if (c is Behaviour b) Disable(b); if (c is MonoBehaviour m) StopCo(m, null); } }
			if (!Building)
			{
				var assets = new List<ScriptableObject>();
				hold++;
				try { Fill(all, assets); } finally { hold--; }
				foreach (var so in assets) WakeAsset(so);
			}
			return obj;
		}

		/// <summary>Registers an asset for Resources.Load/LoadAsync (a GameObject or component becomes a Prefab).</summary>
		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject || asset is Component) Prefab(asset);
			resources[path] = asset;
		}
		internal static Object Resource(string path) => resources.TryGetValue(path, out var o) ? o : null;

		/// <summary>One frame: pending Start, Update, coroutines, Invokes, LateUpdate, OnGUI, end-of-frame coroutines,
		/// deferred destroys, pending scene load.</summary>
		public static void Frame(float unscaledDeltaTime = 1f / 30)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = unscaledDeltaTime;
			Time.deltaTime = unscaledDeltaTime * Time.timeScale;
			Time.unscaledTime = (float)(Time.unscaled += unscaledDeltaTime);
			Time.time = (float)(Time.scaled += Time.deltaTime);
			(keysUp, keysUpNext) = (keysUpNext, keysUp);
			keysUpNext.Clear();
			foreach (var b in toStart.ToArray())
				if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
			toStart.RemoveAll(b => b.started || !b.live);
			Each("Update");
			RunCos(false);
			Predicate<(MonoBehaviour b, string method, float at, int frame)> due = i => i.b.destroyed || Time.time >= i.at && Time.frameCount >= i.frame;
			var calls = invokes.FindAll(due);
			invokes.RemoveAll(due);
			foreach (var i in calls) if (!i.b.destroyed) Send(i.b, i.method);
			Each("LateUpdate");
			Each("OnGUI");
			RunCos(true);
			foreach (var t in timed.FindAll(t => Time.time >= t.at)) DestroyLater(t.o, 0);
			timed.RemoveAll(t => Time.time >= t.at);
			for (int n = 0; doomed.Count > 0 && n < 100; n++)
			{
				var now = doomed.ToArray();
				doomed.Clear();
				foreach (var o in now) Kill(o);
			}
			Compact();
			keysUp.Clear();
			if (sceneToLoad is int scene)
			{
				sceneToLoad = null;
				foreach (var g in objects.ToArray()) if (!g.asset && g.transform._parent is null) Kill(g);
				Compact();
				if (SceneLoader != null) BuildScene(() => SceneLoader(scene));
			}
		}

		/// <summary>For tests: drops every object and pending work at once and puts the engine's statics back.</summary>
		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); live.Clear(); toStart.Clear(); cos.Clear(); invokes.Clear(); timed.Clear(); doomed.Clear();
			resources.Clear(); buildObjs = null; buildAssets = null; hold = 0; sceneToLoad = null;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.unscaledTime = 0; Time.scaled = Time.unscaled = 0;
			Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
			touches = new Touch[0]; keysUp.Clear(); keysUpNext.Clear();
			Screen.width = 1080; Screen.height = 1920; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Application.Clear();
			QuitRequested = false; Errors.Clear(); OpenedURLs.Clear();
			PlayerPrefs.Reload(); empty.Clear(); PluginHost.Reset();
		}

		/// <summary>The touches Input reports from now on (none ends touching).</summary>
		public static void SetTouches(params Touch[] t) { touches = t ?? new Touch[0]; }
		/// <summary>Input.GetKeyUp(k) is true during the next Frame only.</summary>
		public static void KeyUp(KeyCode k) { keysUpNext.Add(k); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		/// <summary>Delivers OnCollisionEnter(c) to the behaviours of an active target (disabled ones too, as Unity does).</summary>
		public static void Collide(GameObject target, Collision c) => Contact(target, "OnCollisionEnter", c);
		/// <summary>Delivers OnTriggerEnter(other) to the behaviours of an active target.</summary>
		public static void Trigger(GameObject target, Collider other) => Contact(target, "OnTriggerEnter", other);
		static void Contact(GameObject target, string message, object arg)
		{
			if (!target || target.asset || !target.activeInHierarchy) return;
			foreach (var c in target.comps.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, message, arg);
		}

		/// <summary>Sends an application message (e.g. "OnApplicationPause", true) to every enabled behaviour.</summary>
		public static void SendToAll(string message, object arg = null)
		{
			foreach (var b in live.ToArray()) if (b.live) Send(b, message, arg);
		}

		public static void AttachBehaviour(Animator a, string state, StateMachineBehaviour b)
		{
			if (!a.smbs.TryGetValue(state, out var l)) a.smbs[state] = l = new List<StateMachineBehaviour>();
			l.Add(b);
		}
		/// <summary>Current state -> state (normalizedTime 0), then OnStateEnter (both overloads) on its behaviours.</summary>
		public static void EnterState(Animator a, string state, int layer = 0)
		{
			a.state = state; a.normalizedTime = 0; a.layer = layer;
			var info = a.GetCurrentAnimatorStateInfo(layer);
			foreach (var b in a.Behaviours(state)) Guard(() => { b.OnStateEnter(a, info, layer); b.OnStateEnter(a, info, layer, default); });
		}
		/// <summary>Sets normalizedTime, then OnStateUpdate on the current state's behaviours.</summary>
		public static void UpdateState(Animator a, float normalizedTime)
		{
			a.normalizedTime = normalizedTime;
			var info = a.GetCurrentAnimatorStateInfo(a.layer);
			foreach (var b in a.Behaviours(a.state)) Guard(() => b.OnStateUpdate(a, info, a.layer));
		}
		/// <summary>Current state -> next, then OnStateExit on the old state's behaviours.</summary>
		public static void ExitState(Animator a, string next)
		{
			var info = a.GetCurrentAnimatorStateInfo(a.layer);
			string old = a.state;
			a.state = next; a.normalizedTime = 0;
			foreach (var b in a.Behaviours(old)) Guard(() => b.OnStateExit(a, info, a.layer));
		}
		static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		// ---------------------------------------------------------------- registry and lifecycle

		internal static void Register(GameObject g, Type[] types)
		{
			var t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.go = g; g.comps.Add(t);
			objects.Add(g); buildObjs?.Add(g);
			foreach (var x in types) Add(g, x);
		}
		internal static void NewAsset(ScriptableObject so) => buildAssets?.Add(so);
		internal static void WakeAsset(ScriptableObject so)
		{
			if (Building || so.awoken) return;
			so.awoken = true;
			Send(so, "Awake"); Send(so, "OnEnable");
		}
		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static Component Add(GameObject g, Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t) || t.Namespace == "UnityEngine.UI")
			{
				if (!(g.transform is RectTransform) && (t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI"))
				{
					Transform old = g.transform, n = new RectTransform { go = g, _parent = old._parent, lp = old.lp, lr = old.lr, ls = old.ls };
					if (old._parent is not null) old._parent.kids[old._parent.kids.IndexOf(old)] = n;
					foreach (var k in old.kids) { k._parent = n; n.kids.Add(k); }
					g.comps[0] = n; old.destroyed = true;
				}
				if (typeof(Transform).IsAssignableFrom(t)) return g.transform;
			}
			var c = (Component)New(t);
			c.go = g; g.comps.Add(c);
			if (c is Behaviour b) Wake(b);
			return c;
		}

		internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.kids.ToArray().SelectMany(k => Tree(k.go)));

		/// <summary>Brings g's behaviours (and with deep its children's) in line with its state.</summary>
		internal static void Refresh(GameObject g, bool deep)
		{
			if (hold > 0 || g is null || g.destroyed || g.asset) return;
			bool act = g.activeInHierarchy;
			foreach (var c in g.comps.ToArray())
			{
				if (!act && c is MonoBehaviour m) StopCo(m, null);
				if (c is Behaviour b) Wake(b);
			}
			if (deep) foreach (var k in g.transform.kids.ToArray()) Refresh(k.go, true);
		}

		/// <summary>Awake once when first active; OnEnable/OnDisable as (enabled and active) changes.</summary>
		static void Wake(Behaviour b)
		{
			var g = b.go;
			if (hold > 0 || g.asset || b.destroyed) return;
			bool act = g.activeInHierarchy;
			if (act && !b.awoken) { b.awoken = true; Send(b, "Awake"); act = g.activeInHierarchy; }
			bool want = act && b.on && !b.destroyed;
			if (want == b.live) return;
			b.live = want;
			if (want)
			{
				if (!b.listed) { b.listed = true; live.Add(b); }
				if (!b.started) toStart.Add(b);
				Send(b, "OnEnable");
			}
			else Send(b, "OnDisable");
		}
		static void Disable(Behaviour b) { if (b.live) { b.live = false; Send(b, "OnDisable"); } }

		static void Each(string message)
		{
			foreach (var b in live.ToArray()) if (b.live && b.started) Send(b, message);
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			live.RemoveAll(b => { if (b.live) return false; b.listed = false; return true; });
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		/// <summary>Calls a message method (public or not, in the class or its bases) with no argument or with arg.
		/// A thrown exception is logged and the frame goes on.</summary>
		internal static void Send(Object o, string name, object arg = null)
		{
			var key = (o.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = o.GetType(); m == null && t != null && t != typeof(Object); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
						.OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(o, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
		}

		// ---------------------------------------------------------------- coroutines and Invoke

		internal static Coroutine StartCo(MonoBehaviour m, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m.go.asset || !m.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = m };
			c.stack.Push(routine);
			cos.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCo(MonoBehaviour m, Coroutine c)
		{
			if (c != null) { if (c.owner == m) c.done = true; return; }
			foreach (var x in cos) if (ReferenceEquals(x.owner, m)) x.done = true;
		}

		/// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
		static void Step(Coroutine c)
		{
			while (c.stack.Count > 0 && !c.done)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); break; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.frame = Time.frameCount + 1;
				c.kind = y is WaitForSeconds ? 1 : y is WaitForEndOfFrame ? 2 : y is Coroutine w && !w.done ? 3 : 0;
				if (y is WaitForSeconds s) c.wake = Time.time + s.seconds;
				c.waitFor = y as Coroutine;
				return;
			}
			c.done = true;
			foreach (var w in cos.ToArray()) // a coroutine waiting on this one goes on at once
				if (!w.done && w.kind == 3 && w.waitFor == c && !w.owner.destroyed && w.owner.go.activeInHierarchy) Step(w);
		}

		static void RunCos(bool endOfFrame)
		{
			foreach (var c in cos.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				bool ready = c.kind switch
				{
					0 => !endOfFrame && Time.frameCount >= c.frame,
					1 => !endOfFrame && Time.frameCount >= c.frame && Time.time >= c.wake,
					2 => endOfFrame,
					_ => c.waitFor.done,
				};
				if (ready) Step(c);
			}
			cos.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time) => invokes.Add((b, method, Time.time + time, Time.frameCount + 1));

		// ---------------------------------------------------------------- destroy and find

		internal static void DestroyLater(Object o, float t)
		{
			if (o is null || o.destroyed) return;
			if (t > 0) timed.Add((o, Time.time + t));
			else if (!doomed.Contains(o)) doomed.Add(o);
		}

		/// <summary>Destroys now: OnDisable then OnDestroy (children too), then the object equals null.</summary>
		static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var all = Tree(g).ToList();
				foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is Behaviour b) Disable(b);
				foreach (var x in all) foreach (var c in x.comps.ToArray()) Drop(c);
				foreach (var x in all) x.destroyed = true;
				g.transform.Attach(null);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) { Drop(c); c.go.comps.Remove(c); }
			else
			{
				o.destroyed = true;
				if (o is ScriptableObject so && so.awoken) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
			}
		}
		static void Drop(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.awoken) Send(b, "OnDestroy");
			}
			if (c is MonoBehaviour m) { StopCo(m, null); invokes.RemoveAll(i => ReferenceEquals(i.b, m)); }
			c.destroyed = true;
		}

		internal static Object Find(Type t)
		{
			foreach (var g in objects)
			{
				if (g.destroyed || g.asset || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) return g;
				foreach (var c in g.comps) if (t.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		internal static void LoadScene(int i) { sceneToLoad = i; }
	}
}
