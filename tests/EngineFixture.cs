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

		/// <summary>
		/// The port of this test run's server stand-in (PhpServerFixture starts it there): the game reads the Steam web
		/// API's address once a process, so every test names the same one, answered only while that fixture runs.
		/// </summary>
		internal static readonly int ServerPort = FreePort();

		protected EngineTest()
		{
			dataFolder = Path.Combine(Path.GetTempPath(), "drift-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dataFolder);
			Environment.SetEnvironmentVariable("UNITY_STANDIN_LOG", "0");
			Environment.SetEnvironmentVariable("STEAM_WEB_API_URL", "http://127.0.0.1:" + ServerPort + "/" + DriftHost.Program.SteamWebApiCall);
			EngineHost.Reset();
			// As in a new process, the modes read once from PlayerPrefs are read again and no online race is on.
			foreach (Type manager in new[] { typeof(Gameplay.CareerModeManager), typeof(Gameplay.GameplayModeManager), typeof(Gameplay.RideModeManager) })
				manager.GetField("loaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			Gameplay.GhostController.OnlineGame = false;
			// and no player's inventory is mapped yet.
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

		/// <summary>
		/// Drives a player's car with typed axes as a player reading `show` would: steers toward where the road goes
		/// 20 m ahead and holds the speed (95 km/h) at which a full-lock drift follows the track's curve.
		/// </summary>
		protected static void Drive(DriftHost.Commands commands, int frames, int player = 0)
		{
			var c = System.Globalization.CultureInfo.InvariantCulture;
			Gameplay.Player driver = Gameplay.GameplayController.MapPlayer(player);
			for (int f = 0; f < frames && !driver.states.IsGameOver; f += 5)
			{
				float road = DriftHost.RaceStatus.RoadAhead(driver, out _);
				commands.Run(string.Format(c, "axis Steer {0:0.00} {1}", Mathf.Clamp(road / 5f, -1f, 1f), player));
				commands.Run(string.Format(c, "axis Throttle {0} {1}", driver.playerCar.rigInfo.speedKMPH < 95f ? 1 : 0.2f, player));
				commands.Run("frames 5");
			}
		}

		static int FreePort()
		{
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}
	}
}
