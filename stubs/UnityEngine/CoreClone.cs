// Stands in for the Unity engine's serializer: Instantiate's copy of a GameObject hierarchy (serialized fields of
// scripts, every field of engine components, references inside the clone remapped) and the defaults the
// serializer gives unset fields of scripts and ScriptableObjects (Fill).
#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are read as the Unity serializer reads them
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		// a struct or class the serializer writes inline: engine ones, and the project's [Serializable] ones
		static bool Custom(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsInterface && !t.IsAbstract && !t.IsArray
			&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
			&& (IsEngine(t) || (t.Attributes & TypeAttributes.Serializable) != 0);
		static bool SerOne(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Custom(t);
		static bool SerType(Type t) => t.IsArray ? t.GetArrayRank() == 1 && SerOne(t.GetElementType()) : IsList(t) ? SerOne(t.GetGenericArguments()[0]) : SerOne(t);
		static bool DelegateLike(Type t) => typeof(Delegate).IsAssignableFrom(t) || (t.HasElementType && DelegateLike(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericArguments().Any(DelegateLike));
		static bool Core(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
			|| t == typeof(ScriptableObject) || t == typeof(StateMachineBehaviour) || t == typeof(Transform);

		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		/// <summary>all: every instance field but delegates (engine types); else the serialized fields (scripts).</summary>
		static FieldInfo[] Fields(Type type, bool all)
		{
			if (fieldCache.TryGetValue((type, all), out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && !Core(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all ? !DelegateLike(f.FieldType)
						: !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerType(f.FieldType))
						l.Add(f);
			return fieldCache[(type, all)] = l.ToArray();
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(object, object)>();
			var src = original as GameObject ?? (original as Component)?.go;
			GameObject root = null;
			hold++;
			try
			{
				if (src is null) { var a = (Object)New(original.GetType()); a.name = original.name + "(Clone)"; map[original] = a; pairs.Add((original, a)); }
				else
				{
					root = CopyTree(src, null, map, pairs);
					root.name = src.name + "(Clone)";
					root.transform.lp = position ?? src.transform.position;
					root.transform.lr = rotation ?? src.transform.rotation;
				}
				foreach (var (s, d) in pairs)
					foreach (var f in Fields(s.GetType(), IsEngine(s.GetType()))) f.SetValue(d, Dup(f.GetValue(s), map));
			}
			finally { hold--; }
			if (root is not null) Refresh(root, true);
			else if (map[original] is ScriptableObject so) WakeAsset(so);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(object, object)> pairs)
		{
			var g = new GameObject(s._name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			g.tag = s.tag; g.layer = s.layer; g.self = s.self;
			Transform st = s.transform, gt = g.transform;
			gt.Attach(parent); gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
			map[s] = g; map[st] = gt;
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)New(c.GetType());
				n.go = g; g.comps.Add(n); map[c] = n; pairs.Add((c, n));
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				if (c is Animator an)
					foreach (var smb in an.smbs.Values.SelectMany(x => x))
						if (!map.ContainsKey(smb)) { var x = New(smb.GetType()); map[smb] = x; pairs.Add((smb, x)); }
			}
			foreach (var k in st.kids.ToArray()) CopyTree(k.go, gt, map, pairs);
			return g;
		}

		/// <summary>Copies a field value: objects inside the clone remapped, others kept; collections and inline classes deep-copied.</summary>
		static object Dup(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate) return v;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				if (t.GetElementType().IsValueType) return map[v] = a.Clone();
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Dup(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l && IsList(t))
			{
				var r = (IList)Activator.CreateInstance(t);
				map[v] = r;
				foreach (var x in l) r.Add(Dup(x, map));
				return r;
			}
			if (v is IDictionary d)
			{
				var r = (IDictionary)Activator.CreateInstance(t);
				map[v] = r;
				foreach (DictionaryEntry e in d) r[Dup(e.Key, map)] = Dup(e.Value, map);
				return r;
			}
			if ((t.Namespace ?? "").StartsWith("System")) return v;
			var n = New(t);
			map[v] = n;
			foreach (var f in Fields(t, IsEngine(t))) f.SetValue(n, Dup(f.GetValue(v), map));
			return n;
		}

		// ---------------------------------------------------------------- Fill

		static readonly HashSet<(object, string)> empty = new HashSet<(object, string)>();
		/// <summary>Marks fields of owner that the scene leaves empty on purpose (optional references): Fill keeps them null.</summary>
		public static void Empty(object owner, params string[] fields)
		{
			foreach (var f in fields) empty.Add((owner, f));
		}

		/// <summary>Gives every unset serialized field of the scripts on gos and of the assets what Unity's
		/// serializer would (see BRIEF: Fill). New ScriptableObjects are added to assets.</summary>
		static void Fill(List<GameObject> gos, List<ScriptableObject> assets)
		{
			var work = new List<(object o, Component owner, int depth)>();
			var roots = new Dictionary<GameObject, Component[]>(ReferenceEqualityComparer.Instance);
			foreach (var g in gos)
				if (!g.destroyed) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour && !IsEngine(c.GetType())) work.Add((c, c, 0));
			foreach (var so in assets.ToArray()) if (!IsEngine(so.GetType())) work.Add((so, null, 0));
			for (int i = 0; i < work.Count; i++) if (work[i].depth <= 3) FillIn(work[i].o, work[i].owner, work[i].depth, 0);

			void FillIn(object o, Component owner, int depth, int nest)
			{
				foreach (var f in Fields(o.GetType(), false))
				{
					var v = f.GetValue(o);
					if (v == null) { if (empty.Contains((o, f.Name))) continue; v = Blank(f.FieldType, f.Name, owner, depth, nest); if (v != null) f.SetValue(o, v); }
					else if (nest < 10) Inside(v, owner, depth, nest + 1);
				}
			}
			void Inside(object v, Component owner, int depth, int nest)
			{
				var t = v.GetType();
				if (v is IList l && (t.IsArray || IsList(t)))
				{
					var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					for (int i = 0; i < l.Count; i++)
						if (l[i] == null) { if (et == typeof(string) || Custom(et)) l[i] = Blank(et, "", owner, depth, nest); }
						else Inside(l[i], owner, depth, nest);
				}
				else if (!t.IsValueType && Custom(t) && !IsEngine(t)) FillIn(v, owner, depth, nest);
			}
			object Blank(Type t, string name, Component owner, int depth, int nest)
			{
				if (t == typeof(string)) return "";
				if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
				if (IsList(t)) return Activator.CreateInstance(t);
				if (!typeof(Object).IsAssignableFrom(t))
				{
					if (!Custom(t) || t.IsValueType) return null;
					var n = New(t);
					if (!IsEngine(t) && nest < 10) FillIn(n, owner, depth, nest + 1);
					return n;
				}
				// Unity's serializer leaves an unassigned GameObject, Component or
				// ScriptableObject reference null, but from this point the stub fills it. A
				// GameObject or Transform field gets a new placeholder child of the owner. For
				// another component type, it first looks under the owner's root, and if exactly
				// one match is found there, that match is used. Otherwise it adds the component on
				// a new placeholder, or creates a new object of the type. An abstract engine type
				// is resolved to its first concrete subtype.
				if (t == typeof(GameObject)) return Placeholder(name, owner, null, depth);
				if (typeof(Transform).IsAssignableFrom(t)) return Placeholder(name, owner, t, depth).transform;
				if (Core(t)) return null; // a field typed Object, Component, MonoBehaviour...: Unity leaves it empty
				if (typeof(Component).IsAssignableFrom(t) && owner is not null)
				{
					var root = owner.transform;
					while (root._parent is not null) root = root._parent;
					if (!roots.TryGetValue(root.go, out var all)) roots[root.go] = all = root.go.Below(true).ToArray();
					var found = all.Where(t.IsInstanceOfType).Take(2).ToArray();
					if (found.Length == 1) return found[0];
				}
				var ct = !t.IsAbstract ? t : IsEngine(t) ? t.Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && !x.ContainsGenericParameters && t.IsAssignableFrom(x)) : null;
				if (ct == null) return null;
				if (typeof(Component).IsAssignableFrom(t)) return Placeholder(name, owner, ct, depth).GetComponent(ct);
				var a = (Object)New(ct);
				a.name = name;
				if (a is ScriptableObject so) { assets.Add(so); if (!IsEngine(ct)) work.Add((so, null, depth + 1)); }
				return a;
			}
			// a blank child of the owner carrying the component; inactive when it is a project script, so it never runs.
			// It has a RectTransform (a Transform too), so UI scripts asking for one find it.
			GameObject Placeholder(string name, Component owner, Type comp, int depth)
			{
				var g = new GameObject(name, typeof(RectTransform));
				if (owner is not null) { g.transform.Attach(owner.transform); g.asset = owner.go.asset; }
				else g.asset = true;
				if (comp != null && !typeof(Transform).IsAssignableFrom(comp))
				{
					if (!IsEngine(comp)) g.self = false;
					var c = Add(g, comp);
					if (c is MonoBehaviour && !IsEngine(comp)) work.Add((c, c, depth + 1));
				}
				return g;
			}
		}
	}
}
