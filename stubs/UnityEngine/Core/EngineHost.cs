// Stand-in for the Unity player's main loop and for UnityEngine.Time. EngineHost is the host API (not Unity's): the
// host program and the tests step frames, register the scenes and resources that Unity would load from the
// project's files, make prefab assets and reset the engine between tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		internal class InvokeTimer
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float due;
			internal float repeatRate;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
		internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();

		// Raised at the start of each frame, after Time has advanced (input modules hook it).
		internal static event Action beforeUpdate;
		// Raised each frame after LateUpdate, before the end-of-frame coroutines (UI rebuilds dirty graphics).
		internal static event Action beforeRender;

		// Runs whole frames: Time advances, beforeUpdate, Start of new scripts, FixedUpdate (as many fixed steps as
		// the game time allows), Update, coroutines, Invoke timers, LateUpdate, beforeRender, WaitForEndOfFrame,
		// pending destroys, pending scene loads.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				StepFrame();
			}
		}

		static void StepFrame()
		{
			Time.Advance();
			Coroutines.endOfFramePassed = false;
			Raise(beforeUpdate);
			RunStarts();
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-5f)
			{
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				RunMessage("FixedUpdate");
				Coroutines.Resume(false, true);
				Time.inFixedStep = false;
			}
			RunMessage("Update");
			Coroutines.Resume(false, false);
			RunInvokes();
			RunMessage("LateUpdate");
			Raise(beforeRender);
			Coroutines.Resume(true, false);
			Coroutines.endOfFramePassed = true;
			RunDestroys();
			SceneManager.ProcessPendingLoads();
		}

		static void Raise(Action action)
		{
			if (action == null) return;
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] queue = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					if (mb.destroyed || !mb.enabledState || mb.started) continue;
					mb.started = true;
					System.Reflection.MethodInfo start = Lifecycle.Find(mb.GetType(), "Start");
					if (start == null) continue;
					System.Collections.IEnumerator routine = Lifecycle.Call(mb, start, null) as System.Collections.IEnumerator;
					if (routine != null && !mb.destroyed) mb.StartCoroutine(routine);
				}
			}
		}

		static void RunMessage(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.enabledState || !mb.started || mb.destroyed) continue;
				System.Reflection.MethodInfo m = Lifecycle.Find(mb.GetType(), message);
				if (m != null) Lifecycle.Call(mb, m, null);
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer timer in invokes.ToArray())
			{
				if (!invokes.Contains(timer) || Time.time < timer.due) continue;
				if (timer.repeatRate > 0f) timer.due += timer.repeatRate;
				else invokes.Remove(timer);
				if (!timer.owner)
				{
					invokes.Remove(timer);
					continue;
				}
				if (!Lifecycle.Send(timer.owner, timer.methodName))
				{
					Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.methodName + " couldn't be called.");
				}
			}
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in pendingDestroys.ToArray())
			{
				if (pair.Value > Time.time) continue;
				pendingDestroys.Remove(pair);
				Object.DestroyImmediate(pair.Key);
			}
		}

		// Registers a scene builder under a name; build indices follow the order of registration (first = 0).
		public static void RegisterScene(string name, Action build)
		{
			SceneManager.registry.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Loads scene 0 at once, as the player does at start-up.
		public static void LoadFirstScene()
		{
			if (SceneManager.registry.Count == 0) throw new InvalidOperationException("No scene registered.");
			SceneManager.Load(0, LoadSceneMode.Single);
		}

		// Makes an asset answer Resources.Load(path); a GameObject registered here becomes a prefab asset.
		public static void RegisterResource(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null) MakePrefab(go);
			resources.Add(new KeyValuePair<string, Object>(path, asset));
		}

		// A new root GameObject that is a prefab asset: outside every scene, its scripts get no messages until
		// Object.Instantiate makes a copy in the scene. Build its children and components as usual.
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.assetRoot = true;
			return go;
		}

		static void MakePrefab(GameObject go)
		{
			go = go.transform.root.gameObject;
			if (go.assetRoot) return;
			bool wasLive = go.Live;
			go.assetRoot = true;
			if (wasLive) Lifecycle.Deactivate(go);
		}

		// Destroys every object and forgets scenes, resources, timers and the clock (for tests).
		public static void Reset()
		{
			// Until none is left: a script's OnDisable may make a new object (a lazy singleton) while the others go.
			while (roots.Count > 0)
			{
				foreach (Transform root in roots.ToArray())
				{
					Lifecycle.DestroyGameObject(root.gameObject);
				}
			}
			foreach (ScriptableObject so in scriptableObjects.ToArray())
			{
				Object.DestroyImmediate(so);
			}
			gameObjects.Clear();
			roots.Clear();
			behaviours.Clear();
			startQueue.Clear();
			scriptableObjects.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			resources.Clear();
			Coroutines.all.Clear();
			Lifecycle.deferred = 0;
			SceneManager.Reset();
			Time.Reset();
			playing = true;
		}
	}

	public static class Time
	{
		const float FrameTime = 1f / 60f;

		internal static float timeValue;
		internal static float fixedTimeValue;
		internal static float levelLoadTime;
		internal static bool inFixedStep;
		static float frameDelta;
		static float timeScaleValue = 1f;

		// During FixedUpdate, deltaTime and time are the fixed step's, as in Unity.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float time { get { return inFixedStep ? fixedTimeValue : timeValue; } }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return timeScaleValue; } set { timeScaleValue = Math.Max(0f, value); } }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameTime;
			frameDelta = FrameTime * timeScaleValue;
			smoothDeltaTime = frameCount == 1 ? frameDelta : smoothDeltaTime + (frameDelta - smoothDeltaTime) * 0.2f;
			timeValue += frameDelta;
			unscaledTime += FrameTime;
			realtimeSinceStartup += FrameTime;
		}

		internal static void Reset()
		{
			timeValue = fixedTimeValue = levelLoadTime = frameDelta = 0f;
			unscaledDeltaTime = smoothDeltaTime = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			inFixedStep = false;
			timeScaleValue = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
