// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers (EngineHost.RegisterScene);
// loading one (Single) destroys every root not under DontDestroyOnLoad and runs its builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int handle;

		internal Scene(int handle) { this.handle = handle; }

		SceneManager.SceneInfo Info { get { int h = handle; return SceneManager.loaded.Find(s => s.handle == h); } }

		public string name { get { SceneManager.SceneInfo info = Info; return info == null ? "" : info.name; } }
		public int buildIndex { get { SceneManager.SceneInfo info = Info; return info == null ? -1 : info.buildIndex; } }
		public bool isLoaded { get { return Info != null; } }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (Transform t in EngineHost.roots)
			{
				if (t.gameObject.sceneHandle == handle && !t.gameObject.assetRoot) roots.Add(t.gameObject);
			}
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		internal const int DontDestroyHandle = -1;

		internal class SceneInfo
		{
			internal string name;
			internal int buildIndex;
			internal int handle;
		}

		class PendingLoad
		{
			internal AsyncOperation operation;
			internal int buildIndex;
			internal LoadSceneMode mode;
			internal bool immediate;
		}

		internal static readonly List<KeyValuePair<string, Action>> registry = new List<KeyValuePair<string, Action>>();
		internal static readonly List<SceneInfo> loaded = new List<SceneInfo>();
		static readonly List<PendingLoad> pending = new List<PendingLoad>();
		static int nextHandle;
		static int activeHandle;
		static int loadingHandle;
		static int buildDepth;

		static SceneManager() { Reset(); }

		internal static bool Building { get { return buildDepth > 0; } }

		// The scene a new root GameObject belongs to.
		internal static int CreationHandle { get { return buildDepth > 0 ? loadingHandle : activeHandle; } }

		internal static void Reset()
		{
			registry.Clear();
			loaded.Clear();
			pending.Clear();
			loaded.Add(new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1, handle = DontDestroyHandle });
			loaded.Add(new SceneInfo { name = "", buildIndex = -1, handle = 0 });
			activeHandle = 0;
			nextHandle = 1;
			buildDepth = 0;
		}

		public static Scene GetActiveScene() { return new Scene(activeHandle); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(IndexOf(sceneName), mode, true); }
		public static void LoadScene(int sceneBuildIndex) { Queue(sceneBuildIndex, LoadSceneMode.Single, true); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(IndexOf(sceneName), LoadSceneMode.Single, false); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(sceneBuildIndex, LoadSceneMode.Single, false); }

		static int IndexOf(string sceneName)
		{
			int index = registry.FindIndex(s => s.Key == sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return index;
		}

		// LoadScene happens at the end of the frame; LoadSceneAsync climbs to 0.9 over a few frames and then waits
		// for allowSceneActivation.
		static AsyncOperation Queue(int buildIndex, LoadSceneMode mode, bool immediate)
		{
			if (buildIndex < 0 || buildIndex >= registry.Count)
			{
				if (buildIndex >= registry.Count) Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded.");
				return null;
			}
			AsyncOperation operation = new AsyncOperation();
			pending.Add(new PendingLoad { operation = operation, buildIndex = buildIndex, mode = mode, immediate = immediate });
			return operation;
		}

		internal static void ProcessPendingLoads()
		{
			foreach (PendingLoad p in pending.ToArray())
			{
				if (p.immediate || (p.operation.progressValue >= 0.9f && p.operation.allowSceneActivation))
				{
					pending.Remove(p);
					Load(p.buildIndex, p.mode);
					p.operation.progressValue = 1f;
					p.operation.isDoneValue = true;
				}
				else
				{
					p.operation.progressValue = Math.Min(0.9f, p.operation.progressValue + 0.3f);
				}
			}
		}

		internal static void Load(int buildIndex, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (Transform root in EngineHost.roots.ToArray())
				{
					GameObject go = root.gameObject;
					if (!go.assetRoot && go.sceneHandle != DontDestroyHandle) Lifecycle.DestroyGameObject(go);
				}
				loaded.RemoveAll(s => s.handle != DontDestroyHandle);
			}
			SceneInfo scene = new SceneInfo { name = registry[buildIndex].Key, buildIndex = buildIndex, handle = nextHandle++ };
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single) activeHandle = scene.handle;
			Time.levelLoadTime = Time.time;

			// The builder stands for the scene file: its objects are made first, then deserialized, then woken.
			HashSet<Transform> before = new HashSet<Transform>(EngineHost.roots);
			loadingHandle = scene.handle;
			buildDepth++;
			Lifecycle.deferred++;
			try
			{
				registry[buildIndex].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				buildDepth--;
				Lifecycle.deferred--;
			}
			foreach (Transform root in EngineHost.roots.ToArray())
			{
				if (!before.Contains(root)) Serializer.HierarchyCallbacks(root.gameObject, true);
			}
			foreach (Transform root in EngineHost.roots.ToArray())
			{
				Lifecycle.Activate(root.gameObject);
			}
			foreach (MonoBehaviour mb in EngineHost.behaviours.ToArray())
			{
				if (mb.enabledState) Lifecycle.Send(mb, "OnLevelWasLoaded", buildIndex);
			}
		}
	}
}
