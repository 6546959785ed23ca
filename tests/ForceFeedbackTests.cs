// Force feedback: the Logitech wheel's effects during a race (SteeringWheelForceFeedback), the Xbox One wheel's forces
// loaded from their files into the native wheel library, and the debug panel's wheel editor editing, saving and
// reloading them.
using System;
using System.IO;
using System.Linq;
using DriftHost;
using Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DriftTests
{
	public class ForceFeedbackTests : EngineTest
	{
		readonly string workingFolder = Directory.GetCurrentDirectory();

		/// <summary>The game reads its force files relative to the working folder, so each test runs in a copy.</summary>
		public ForceFeedbackTests()
		{
			string repo = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(repo, "DriftGame.sln")))
				repo = Path.GetDirectoryName(repo);
			string source = Path.Combine(repo, "Assets", "StreamingAssets", "Platform");
			string target = Path.Combine(dataFolder, "Assets", "StreamingAssets", "Platform");
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			Directory.SetCurrentDirectory(dataFolder);
		}

		public override void Dispose()
		{
			Directory.SetCurrentDirectory(workingFolder);
			LogitechGSDK.SetConnected(0, false, true);
			base.Dispose();
		}

		static WheelForcesManager OpenEditor()
		{
			SceneKit.Create<UnityEngine.EventSystems.EventSystem>("EventSystem");
			WheelEditorPrefab.Register();
			SROptions.Current.ForceFeedbackWheelEditor();
			EngineHost.Step(1);
			return UnityEngine.Object.FindObjectOfType<WheelForcesManager>();
		}

		static void Click(string button)
		{
			Assert.True(EngineHost.Click(GameObject.Find(button)));
		}

		static string[] Shown(WheelForcesManager editor)
		{
			return editor.Forces.Where(f => f.IsForceEnabled()).Select(f => f.name).ToArray();
		}

		[Fact]
		public void LogitechWheelFeelsTheDriftAndNoDirtOnAsphaltDuringARace()
		{
			StartHost();
			var output = new StringWriter();
			var commands = new Commands(output);
			// A wheel plugged in picks the level from the lobby with its submit, as a pad does.
			foreach (string line in new[] { "connect wheel", "key Space", "frames 300", "click Play", "press UISubmit", "click Start", "frames 300" })
				commands.Run(line);
			Player player = GameplayController.mainPlayer;
			LogitechGSDK.WheelRecord wheel = LogitechGSDK.Wheel(0);
			Assert.True(player.states.inRunningGameplay);

			// Collisions and the dirt road effect come from the level's wall and off-road patch (RaceTests drives into them).
			commands.Run("axis Throttle 1");
			commands.Run("frames 120");
			Assert.Equal(-1, wheel.dirtRoadPercentage);

			commands.Run("axis Steer 1");
			for (int i = 0; i < 300 && wheel.slipperyRoadPercentage != 30; i++)
				commands.Run("frames 1");
			Assert.Equal(30, wheel.slipperyRoadPercentage);
			commands.Run("axis Steer 0");
			commands.Run("axis Throttle 0");
			commands.Run("frames 300");
			Assert.Equal(-1, wheel.slipperyRoadPercentage);
			commands.Run("show");
			Assert.Contains("wheel 0 force feedback: collisions " + wheel.frontalCollisionCount + " (last " + wheel.lastFrontalCollisionPercentage + "%), dirt road -1%, slippery road -1%", output.ToString());
		}

		[Fact]
		public void XboxWheelForcesLoadFromTheirFileIntoTheWheel()
		{
			WheelForcesManager editor = OpenEditor();

			Assert.True(WheelEditor.WheelEditorEnabled);
			Assert.Equal(2, WheelForceFeedback.GetCount());
			Assert.Equal("Spring", WheelForceFeedback.GetName(0));
			Assert.Equal("Damper", WheelForceFeedback.GetName(1));
			Assert.Equal("Forces Count: <color=green>2</color>", editor.ForcesCount.text);
			Assert.Contains("NO ERROR FOUND", editor.Errors.text);

			editor.DownloadForcesToWheel();
			Assert.Equal(1, WheelForceFeedback.GetState(0));
			Assert.Equal(1, WheelForceFeedback.GetState(1));
			Assert.Equal(0, WheelForceFeedback.GetState(2));
		}

		[Fact]
		public void WheelEditorEditsSavesAndReloadsTheForces()
		{
			WheelForcesManager editor = OpenEditor();
			Assert.Equal(2, Shown(editor).Length);
			// Picking the example in the Add dropdown adds it (the dropdown's call).
			editor.AddButtonExamples.value = editor.AddButtonExamples.options.FindIndex(o => o.text == "Rumble");
			editor.RemoveForce();
			editor.AddForce(editor.AddButtonExamples.captionText);
			Click("Save");

			Assert.Equal(3, WheelForceFeedback.GetCount());
			Assert.Equal("Rumble", WheelForceFeedback.GetName(2));
			Assert.Equal(1, WheelForceFeedback.GetState(2));

			Click("Next Category");
			Assert.Equal("Forces1.txt", editor.ForcesCategory.text);
			Assert.Single(Shown(editor));
			Click("Previous Category");
			Assert.Equal(3, Shown(editor).Length);
			Assert.Contains("SIN TIME 2", editor.Forces[2].ForceEquation);

			Click("Close");
			EngineHost.Step(1);
			Assert.False(WheelEditor.WheelEditorEnabled);
		}

		/// <summary>A dropdown of an equation row, picked from the host, changes that row of the force; Save writes it.</summary>
		[Fact]
		public void APickedEquationRowChangesTheForceThatSaveWrites()
		{
			StartHost();
			var commands = new Commands(new StringWriter());
			foreach (string line in new[] { "key Space", "frames 300", "click Debug", "option ForceFeedbackWheelEditor", "click Equation 0",
				"pick Row0Operation ADD", "pick Row1Value2 TIME", "click Back", "click Save" })
				commands.Run(line);

			string saved = File.ReadAllText(Path.Combine("Assets", "StreamingAssets", "Platform", "Forces0.txt"), System.Text.Encoding.Unicode);
			Assert.Contains("[Force# 0:" + Environment.NewLine + "ADD POSITION 0.5 " + Environment.NewLine + "TIME " + Environment.NewLine + "]", saved);
		}

	}
}
