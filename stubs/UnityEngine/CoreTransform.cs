// Stands in for the Unity engine: Transform and RectTransform, a real parent/child hierarchy with local and
// world position, rotation and scale (scale is taken per axis, which is exact for uniform scales).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Transform parent { get => _parent; set => SetParent(value); }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		/// <summary>
		/// A root transform is left in place, whereas Unity also moves a root object to the end of
		/// the scene's root order.
		/// </summary>
		public void SetAsLastSibling() { if (_parent is not null) { _parent.kids.Remove(this); _parent.kids.Add(this); } }
		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (var t = parent; t is not null; t = t._parent) if (ReferenceEquals(t, this)) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = go.activeInHierarchy;
			Attach(parent);
			if (worldPositionStays)
			{
				position = p; rotation = r;
				Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
				ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			if (was != go.activeInHierarchy) EngineHost.Refresh(go, true);
		}
		internal void Attach(Transform parent)
		{
			_parent?.kids.Remove(this);
			_parent = parent;
			parent?.kids.Add(this);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 lossyScale => _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Vector3 position
		{
			get => _parent is null ? lp : _parent.TransformPoint(lp);
			set => lp = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent is null ? lr : _parent.rotation * lr;
			set => lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		/// <summary>Rotates by Euler angles in local space.</summary>
		public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	/// <summary>anchoredPosition is the local x/y (anchors at the parent's centre).</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	}
}
