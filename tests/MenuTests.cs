// The menus through the host: navigation, UI animation, language and hints, the career browser, the settings.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DriftHost;
using Gameplay;
using LannoRen.Layout;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DriftTests
{
	public class MenuTests : EngineTest
	{
		readonly StringWriter output = new StringWriter();
		Commands commands;

		/// <summary>Starts the host (or starts it again on the same data) and runs until the main menu is up.</summary>
		void Start()
		{
			EngineHost.Reset();
			StartHost();
			commands = new Commands(output);
			Run("key Space", "frames 300");
		}

		void Run(params string[] lines)
		{
			foreach (var line in lines)
				commands.Run(line);
		}

		string Show()
		{
			output.GetStringBuilder().Clear();
			commands.Run("show");
			return output.ToString();
		}

		static T Find<T>(string name) where T : Component
		{
			return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
				.SelectMany(t => t.GetComponentsInChildren<T>(true)).First(c => c.name == name);
		}

		[Fact]
		public void PanelsOpenAndCloseByClickAndByThePad()
		{
			Start();
			Run("click Play");
			Assert.Contains("panel PlayLobby", Show());
			Assert.DoesNotContain("panel MainMenu", Show());
			Run("press UICancel");
			Assert.DoesNotContain("panel PlayLobby", Show());
			Run("press UIVertical_Down", "press UISubmit");
			Assert.Contains("panel Settings", Show());
			Run("click Back");
			Assert.Contains("panel MainMenu", Show());
		}

		[Fact]
		public void BackClosesAPopupAloneAndThePlayPanelBeforeTheLobby()
		{
			Start();
			Run("click Debug", "press UICancel");
			Assert.DoesNotContain("panel DebugPanel", Show());
			Assert.Contains("panel MainMenu", Show());
			// With a pad the level tile's submit opens the play panel as a step of its own.
			Run("connect pad", "click Play", "press UISubmit");
			Assert.Contains("text Start: Play  (selected)", Show());
			Run("press UICancel");
			Assert.DoesNotContain("ReadyToRace", Show());
			Assert.Contains("panel PlayLobby", Show());
		}

		[Fact]
		public void PanelsFadeInOnTheirTweenAndChildPanelsFollowOnTheirDelays()
		{
			Start();
			EngineHost.Click(Find<ExtButton>("Play").gameObject);
			var lobby = Find<CanvasGroup>("PlayLobby");
			var careers = Find<CanvasGroup>("Careers");
			EngineHost.Step(5);
			Assert.InRange(lobby.alpha, 0.1f, 0.9f);
			EngineHost.Step(5);
			Assert.Equal(1f, lobby.alpha);
			Assert.False(careers.gameObject.activeInHierarchy);
			EngineHost.Step(15);
			Assert.True(careers.gameObject.activeInHierarchy);
			// The selected career button shows its highlight; the others do not.
			Assert.True(Find<ExtButton>("CircuitDrift").tween_onHilighted.gameObject.activeSelf);
			Assert.False(Find<ExtButton>("Tracks").tween_onHilighted.gameObject.activeSelf);
			EngineHost.Step(10);
			Assert.Contains("text ReputationBarValue: 0.00", Show());
			Assert.Contains("stars Stars: 0/3", Show());
		}

		[Fact]
		public void ChoosingALanguageTranslatesTheMenuAndKeepsIt()
		{
			Start();
			var polish = GameData.Localization.FindTranslationCollection("polski");
			Assert.Contains("panel MenuHints", Show());
			Run("click Settings", "click Language", "click Next");
			Assert.Contains("text LanguageName: Polski", Show());
			Assert.Contains("text Back: " + polish.Translate("back").ToUpper()[0], Show());
			Run("click Back", "frames 30");
			Assert.Contains("text Play: Graj", Show());
			Assert.Contains("text playersheadline: " + polish.Translate("players in lobby").ToLower(), Show().ToLower());
			// Opened again and again, as each return to the main menu opens it, the hints panel draws every hint in the new language.
			var hints = Find<HintsPanel>("MenuHints");
			var drawn = new HashSet<string>();
			for (int i = 0; i < 40; i++)
			{
				hints.Deactivate(true);
				hints.Activate(true);
				drawn.Add(Find<AILocalization.LocalizedText>("MenuHintsText").text.ToLower());
			}
			Assert.Equal(hints.HintsText.Select(h => polish.Translate(h.ToLower()).ToLower()).OrderBy(h => h), drawn.OrderBy(h => h));
		}

		[Fact]
		public void TheCareerShowsLockedAndUnlockedLevelsAndUnlocksByReputation()
		{
			Start();
			Run("click Play");
			Assert.Contains("text LevelName: Parking Area I 1", Show());
			Assert.Contains("text OneStarScore: 1000", Show());
			Run("click Next", "click Next");
			Assert.Contains("text LevelName: Drift Zone I 1", Show());
			Assert.Contains("text Locked: LOCKED", Show());
			Assert.Contains("text ReputationToUnlock: 0/500", Show());
			Run("click Back", "click Debug", "click AddReputation", "press UICancel", "click Play");
			Assert.Contains("text Reputation: 500", Show());
			Assert.DoesNotContain("LOCKED", Show());
			Assert.Contains("text OneStarScore: 2000", Show());
			Run("click Tracks");
			Assert.Contains("text LevelName: Fuji 1", Show());
			Assert.Equal((int)CareerMode.Tracks, PlayerPrefs.GetInt("crrmode"));
		}

		[Fact]
		public void SettingsAreAppliedSavedAndKeptAfterARestart()
		{
			Start();
			Run("click Settings", "click Vibration", "click Camera", "click HoodView", "click Gameplay", "click Shifting",
				"click Graphics", "click VSync", "click ShadowsResolution", "click Back");
			Assert.Equal(1, QualitySettings.vSyncCount);
			Assert.Equal(ShadowResolution.VeryHigh, QualitySettings.shadowResolution);
			Start();
			Run("click Settings");
			Assert.Contains("text VibrationValue: Off", Show());
			Run("click Camera");
			Assert.Contains("text HoodViewValue: On", Show());
			Run("click Gameplay");
			Assert.Contains("text ShiftingValue: Manual", Show());
			Run("click Graphics");
			Assert.Contains("text VSyncValue: On", Show());
			Assert.Contains("text ShadowsResolutionValue: Very high", Show());
		}
	}
}
