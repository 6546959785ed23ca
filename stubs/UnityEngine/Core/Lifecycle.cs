// Stand-in for the engine's script lifecycle: finds message methods (Awake, OnEnable, Update...) by reflection,
// any access level, cached per type, and calls them in Unity's order on activation, enabling and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		// While above zero (a scene being built, a copy being made) Awake/OnEnable wait for the walk that follows.
		internal static int deferred;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static Component CreateComponent(Type type)
		{
			return (Component)Serializer.NewInstance(type);
		}

		// The most derived method of that name taking no parameter (else one), public or not, declared below the
		// engine's own base classes.
		internal static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				methods[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (int parameters = 0; parameters <= 1 && found == null; parameters++)
			{
				for (Type t = type; t != null && !Serializer.IsEngineBase(t) && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					}
				}
			}
			byName[name] = found;
			return found;
		}

		// Calls a script method; an exception it throws is logged and does not stop the caller.
		internal static object Call(object target, MethodInfo m, object argument)
		{
			object[] args = m.GetParameters().Length == 1 ? new object[] { argument } : null;
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static bool Send(Object target, string name) { return Send(target, name, null); }

		internal static bool Send(Object target, string name, object argument)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			Call(target, m, argument);
			return true;
		}

		// Sends a message to the enabled scripts of one object.
		internal static void SendToObject(GameObject go, string name)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.enabledState) Send(mb, name);
			}
		}

		// Awake (once) and OnEnable for the scripts of an object that has become live, then its children.
		internal static void Activate(GameObject go)
		{
			if (deferred > 0 || !go.Live) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !ReferenceEquals(mb.gameObject, go)) continue;
				if (!go.Live) return;
				AwakeAndEnable(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (ReferenceEquals(child.parentTransform, go.transform)) Activate(child.gameObject);
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (deferred > 0) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				EngineHost.behaviours.Add(mb);
				Send(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledValue && !mb.enabledState && mb.gameObject.Live) Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			mb.enabledState = true;
			if (!mb.started && !EngineHost.startQueue.Contains(mb)) EngineHost.startQueue.Add(mb);
			Send(mb, "OnEnable");
		}

		static void Disable(MonoBehaviour mb)
		{
			mb.enabledState = false;
			Send(mb, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken) return;
			if (mb.enabledValue && !mb.enabledState && mb.gameObject.Live) Enable(mb);
			else if (!mb.enabledValue && mb.enabledState) Disable(mb);
		}

		// OnDisable for the scripts of an object that is no longer live and of its children; their coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || go.Live) continue;
				if (mb.enabledState) Disable(mb);
				foreach (Coroutine co in mb.coroutines.ToArray()) Coroutines.Stop(co);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Deactivate(child.gameObject);
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed || go.dying) return;
			List<GameObject> hierarchy = new List<GameObject>();
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) hierarchy.Add(t.gameObject);
			foreach (GameObject g in hierarchy) g.dying = true;  // Live is false from here on
			foreach (GameObject g in hierarchy)
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.enabledState) Disable(mb);
				}
			}
			foreach (GameObject g in hierarchy)
			{
				foreach (Component c in g.components.ToArray()) DestroyComponentState(c);
				EngineHost.gameObjects.Remove(g);
				g.destroyed = true;
			}
			go.transform.Detach();
		}

		internal static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.enabledState) Disable(mb);
			DestroyComponentState(c);
			if (c.gameObject != null) c.gameObject.components.Remove(c);
		}

		static void DestroyComponentState(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.awoken) Send(mb, "OnDestroy");
				foreach (Coroutine co in mb.coroutines.ToArray()) Coroutines.Stop(co);
				EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
				EngineHost.behaviours.Remove(mb);
			}
			c.destroyed = true;
		}
	}
}
