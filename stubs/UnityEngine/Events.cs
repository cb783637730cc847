// Stands in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time are not serialized, so a clone starts without them (as in Unity).</summary>
	[Serializable]
	public class UnityEventBase<TAction> where TAction : Delegate
	{
		[NonSerialized] List<TAction> calls;
		protected List<TAction> Calls => calls ??= new List<TAction>();
		public void AddListener(TAction call) { Calls.Add(call); }
		public void RemoveListener(TAction call) { Calls.Remove(call); }
		public void RemoveAllListeners() { Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (var c in Calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (var c in Calls.ToArray()) c(arg0); }
	}
}
