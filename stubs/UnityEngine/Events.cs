// Stand-in for Unity's UnityEvent and UnityAction (plain C#, no engine).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[System.Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Only listeners added at run time are kept, and they are not serialized. Unity's
		/// UnityEventBase also holds persistent listeners set up in the Inspector and calls them on
		/// Invoke, which this stub never does.
		/// </summary>
		[System.NonSerialized] List<System.Delegate> m_Listeners;
		List<System.Delegate> Listeners => m_Listeners ??= new List<System.Delegate>();
		protected void Add(System.Delegate d) { Listeners.Add(d); }
		protected void Remove(System.Delegate d) { Listeners.Remove(d); }
		protected System.Delegate[] Snapshot() => Listeners.ToArray();
		public void RemoveAllListeners() { Listeners.Clear(); }
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
	}

	[System.Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
	}

	[System.Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
	}
}
