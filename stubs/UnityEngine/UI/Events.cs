// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners and persistent calls (what the
// editor's event inspector stores: a target object and its method, with an object argument or none, kept and copied with the object that holds the
// event, the target pointing at the copy after Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		[Serializable]
		internal class PersistentCall
		{
			internal Object target;
			internal MethodInfo method;
			internal Object argument;
			internal bool hasArgument;
		}

		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		internal void AddPersistentCall(UnityAction call)
		{
			persistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method });
		}

		internal void AddPersistentCall<T>(UnityAction<T> call, T argument) where T : Object
		{
			persistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, argument = argument, hasArgument = true });
		}

		// Persistent calls first (those whose target is gone are skipped), then the runtime listeners. Listeners added
		// or removed while invoking take effect from the next call, as in Unity.
		public void Invoke()
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (call.target && call.hasArgument)
					call.method.Invoke(call.target, new object[] { call.argument ? call.argument : null });
				else if (call.target)
					((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), call.target, call.method))();
			}
			UnityAction[] calls = listeners.ToArray();
			for (int i = 0; i < calls.Length; i++)
				calls[i]();
		}
	}
}

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Adds a persistent call to an event, as the editor's event inspector does (UnityEventTools.AddPersistentListener):
		// the call's target must be a UnityEngine.Object; unlike AddListener, the call is copied by Instantiate.
		public static void AddPersistentListener(Events.UnityEvent unityEvent, Events.UnityAction call)
		{
			unityEvent.AddPersistentCall(call);
		}

		// A persistent call with an object argument (the inspector's static argument).
		public static void AddPersistentListener<T>(Events.UnityEvent unityEvent, Events.UnityAction<T> call, T argument) where T : Object
		{
			unityEvent.AddPersistentCall(call, argument);
		}
	}
}
