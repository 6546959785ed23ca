// Shared test set-up: each test runs with a fresh engine and its own temporary data folder.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriftTests
{
	public abstract class EngineTest : IDisposable
	{
		protected readonly string dataFolder;

		protected EngineTest()
		{
			dataFolder = Path.Combine(Path.GetTempPath(), "drift-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dataFolder);
			Environment.SetEnvironmentVariable("UNITY_STANDIN_LOG", "0");
			Environment.SetEnvironmentVariable("STEAM_WEB_API_URL", DriftHost.Program.LocalSteamWebApi);
			EngineHost.Reset();
			// As in a new process, the modes read once from PlayerPrefs are read again and no online race is on.
			foreach (Type manager in new[] { typeof(Gameplay.CareerModeManager), typeof(Gameplay.GameplayModeManager), typeof(Gameplay.RideModeManager) })
				manager.GetField("loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			Gameplay.GhostController.OnlineGame = false;
			// and no player's inventory is mapped yet (a level's ProxyPopulation reseeds Random, so a later test's player
			// may draw a session key an earlier one drew).
			((System.Collections.IDictionary)typeof(Gameplay.Inventory).GetField("inventories", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		}

		/// <summary>Starts the game as the host does: fresh pads, the scenes registered, the first one loaded.</summary>
		protected static void StartHost()
		{
			Rewired.RewiredHost.Reset();
			DriftHost.Scenes.RegisterAll();
			EngineHost.LoadFirstScene();
		}

		/// <summary>Steps frames until the named scene is the active one, at most maxFrames.</summary>
		protected static void StepUntilScene(string scene, int maxFrames)
		{
			for (int i = 0; i < maxFrames && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene; i++)
				EngineHost.Step(1);
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}
	}
}
