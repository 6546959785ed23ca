// Boot, local players, music and UI sounds, the debug panel: through the host as a user drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DriftHost;
using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DriftTests
{
	public class BootTests : EngineTest
	{
		readonly StringWriter output = new StringWriter();
		Commands commands;

		void Start()
		{
			StartHost();
			commands = new Commands(output);
		}

		void Run(params string[] lines)
		{
			foreach (string line in lines)
				commands.Run(line);
		}

		/// <summary>Steps until the main menu is up and settled; the loader's progress, sampled each frame on the way.</summary>
		static List<float> StepToMainMenu()
		{
			var progress = new List<float>();
			for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "Main Menu"; i++)
			{
				EngineHost.Step(1);
				if (SceneManager.GetActiveScene().name == "Async Scene Loader")
					progress.Add(AsyncSceneLoader.progress);
			}
			EngineHost.Step(60);
			return progress;
		}

		static Gameplay.Player Player(int id)
		{
			return GameplayController.players.Single(p => p.playerId == id);
		}

		[Fact]
		public void TheIntroPlaysThenTheLoaderFillsUpAndTheMainMenuOpensWithPlayerZero()
		{
			Start();
			Run("frames 170");
			Assert.Equal("Intro", SceneManager.GetActiveScene().name);
			List<float> progress = StepToMainMenu();

			Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
			Assert.True(progress.First() < 0.5f && progress.Zip(progress.Skip(1), (a, b) => a <= b).All(x => x));
			Assert.Equal(1f, AsyncSceneLoader.progress);
			Assert.Equal(1500, Player(0).cash.value);
			Assert.False(Player(0).profile.IsEmpty);
			Run("show");
			Assert.Contains("player 0: Player, cash 1500, reputation 0", output.ToString());
		}

		[Fact]
		public void PadsPluggedInJoinAsPlayersAndLeaveWhenPulledOut()
		{
			Start();
			Run("press SkipVideo");
			StepToMainMenu();
			Run("connect pad", "connect pad");
			Assert.Equal(2, GameplayController.players.Count);
			Assert.Equal(1, Player(1).joystickID);
			Assert.Same(GlobalAssets.instance.gamePadFactory.GetAllGamePads()[1], Player(1).input);
			Run("disconnect 1");
			Assert.Single(GameplayController.players);
		}

		[Fact]
		public void AWheelIsDetectedAndAnUnknownJoystickShowsTheNotice()
		{
			Start();
			Run("press SkipVideo");
			StepToMainMenu();
			Run("connect wheel", "connect unknown");
			Assert.True(Player(0).input.HasWheel);
			Assert.True(UnityEngine.Object.FindObjectOfType<Scripts._UI.Joystick.UnsupportedJoystickPanel>().IsActivated);
		}

		[Fact]
		public void ThePlaylistAdvancesAndUiSoundsArePrinted()
		{
			TextWriter console = Console.Out;
			var heard = new StringWriter();
			Console.SetOut(heard);
			try
			{
				Start();
				Run("press SkipVideo");
				StepToMainMenu();
				Run("frames 400", "click Settings");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("audio: Intro Canvas/Intro Video plays intro", heard.ToString());
			Assert.Contains("audio: Game Services/Music plays Song A", heard.ToString());
			Assert.Contains("audio: Game Services/Music plays Song B", heard.ToString());
			Assert.Contains("plays user open panel", heard.ToString());
		}

		[Fact]
		public void TheDebugPanelOpensAndItsCheatsReachTheProfile()
		{
			Start();
			Run("press SkipVideo");
			StepToMainMenu();
			Level secondSeason = LevelsManager.instance.zoneSeasonManager.seasons[1].levels[0];
			Assert.False(secondSeason.GetStats(Player(0)).unlocked);

			Run("option fastTime true");
			Assert.False(GlobalOptions.fastTime);
			Run("click Debug", "click AddCash", "click AddReputation");
			Assert.True(SRDebug.Instance.IsDebugPanelVisible);
			Assert.Equal(51500, Player(0).cash.value);
			Assert.Equal(500, Player(0).reputation.value);
			Assert.True(secondSeason.GetStats(Player(0)).unlocked);

			Run("option fastTime true");
			bool fastTime = GlobalOptions.fastTime;
			GlobalOptions.fastTime = false;
			Assert.True(fastTime);
			// A graphics preset in the menu, where no player has a race camera, is taken without a fault.
			Run("option ExtremeGraphics");
			Assert.DoesNotContain("failed", output.ToString());
		}

		/// <summary>As after a race: the services made with the first menu live on, and no second set is made.</summary>
		[Fact]
		public void TheMainMenuLoadedAgainKeepsOneSetOfServicesAndThePlayers()
		{
			Start();
			Run("press SkipVideo");
			StepToMainMenu();
			Gameplay.Player player = Player(0);
			ScenesController.instance.PureLoadMainMenuScene();
			EngineHost.Step(1);
			StepToMainMenu();

			Assert.Single(UnityEngine.Object.FindObjectsOfType<GlobalAssets>());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayersControllerProxy>());
			Assert.Same(player, Player(0));
			Assert.Single(GameplayController.players);
		}
	}
}
