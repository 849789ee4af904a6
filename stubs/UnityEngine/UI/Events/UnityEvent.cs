// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>). Listeners added
// at run time (AddListener) belong to that event object only and are not copied by Instantiate, as in Unity;
// listeners the inspector would store (AddPersistentListener, host side) are kept as data with their target,
// so that a copy made by Instantiate calls the copy of its target.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	// A call the inspector would store: a method of an Object, with the event's arguments, none, or one
	// fixed argument.
	[Serializable]
	internal sealed class PersistentCall
	{
		public Object target;
		public Delegate call;
		public bool hasArgument;
		public object argument;

		// The call bound to the stored target (after Instantiate, the target is the copy); null when the
		// target is gone, as Unity skips such a call.
		internal Delegate Resolve()
		{
			if (target == null)
				return null;
			if (ReferenceEquals(call.Target, target))
				return call;
			return Delegate.CreateDelegate(call.GetType(), target, call.Method);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		// Run-time listeners, by event object: an Instantiate copy of the event (a new object) has none.
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> runtimeCalls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		List<Delegate> Runtime
		{
			get { return runtimeCalls.GetValue(this, e => new List<Delegate>()); }
		}

		internal void AddCall(Delegate call)
		{
			if (call == null)
				throw new ArgumentNullException("call");
			Runtime.Add(call);
		}

		// The calls of one Invoke: persistent ones first, then run-time ones, as listed when it starts.
		internal List<PersistentCall> Snapshot(out Delegate[] runtime)
		{
			if (m_PersistentCalls == null)
				m_PersistentCalls = new List<PersistentCall>();
			runtime = Runtime.ToArray();
			return new List<PersistentCall>(m_PersistentCalls);
		}

		internal static void CallWithArgument(PersistentCall pc, Delegate d)
		{
			try
			{
				d.DynamicInvoke(pc.argument);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}

		internal void AddPersistent(Delegate call, bool hasArgument, object argument)
		{
			if (call == null)
				throw new ArgumentNullException("call");
			Object target = call.Target as Object;
			if ((object)target == null)
				throw new ArgumentException("A persistent listener must be an instance method of a UnityEngine.Object (a component or asset); use AddListener for a lambda.");
			if (m_PersistentCalls == null)
				m_PersistentCalls = new List<PersistentCall>();
			m_PersistentCalls.Add(new PersistentCall { target = target, call = call, hasArgument = hasArgument, argument = argument });
		}

		// Host side (what the inspector stores): a method of an Object called with one fixed argument.
		public void AddPersistentListener<TArg>(UnityAction<TArg> call, TArg argument)
		{
			AddPersistent(call, true, argument);
		}

		public override string ToString()
		{
			return base.ToString() + " " + GetType().FullName;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent()
		{
		}

		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		// Host side (what the inspector stores): a method of an Object, called by this event.
		public void AddPersistentListener(UnityAction call)
		{
			AddPersistent(call, false, null);
		}

		public void Invoke()
		{
			List<PersistentCall> persistent = Snapshot(out Delegate[] runtime);
			foreach (PersistentCall pc in persistent)
			{
				Delegate d = pc.Resolve();
				if (d == null)
					continue;
				if (pc.hasArgument)
					CallWithArgument(pc, d);
				else
					((UnityAction)d)();
			}
			foreach (Delegate d in runtime)
				((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		// Host side (what the inspector stores): a method of an Object that takes the event's argument.
		public void AddPersistentListener(UnityAction<T0> call)
		{
			AddPersistent(call, false, null);
		}

		// Host side (what the inspector stores): a method of an Object that takes no argument.
		public void AddPersistentListener(UnityAction call)
		{
			AddPersistent(call, false, null);
		}

		public void Invoke(T0 arg0)
		{
			List<PersistentCall> persistent = Snapshot(out Delegate[] runtime);
			foreach (PersistentCall pc in persistent)
			{
				Delegate d = pc.Resolve();
				if (d == null)
					continue;
				if (pc.hasArgument)
					CallWithArgument(pc, d);
				else if (d is UnityAction<T0> withArg)
					withArg(arg0);
				else
					((UnityAction)d)();
			}
			foreach (Delegate d in runtime)
				((UnityAction<T0>)d)(arg0);
		}
	}
}
