// The editor tools, called as the Unity editor calls them: [ContextMenu] items, OnValidate, inspector buttons and
// the lifecycle.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CaptureSequence;
using Customization;
using DriftHost;
using Gameplay;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

namespace DriftTests
{
	public class ToolsTests : EngineTest
	{
		// What the editor does for a [ContextMenu] item: call the method that carries it.
		internal static void ContextMenu(object target, string item)
		{
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(m => m.GetCustomAttributes(typeof(UnityEngine.ContextMenu), true).Any(a => ((UnityEngine.ContextMenu)a).menuItem == item));
			method.Invoke(target, null);
		}

		// A ghost car: GhostData on the body, four wheels under it.
		internal static GhostData Ghost()
		{
			var body = new GameObject("ghost");
			var ghost = body.AddComponent<GhostData>();
			Transform[] wheels = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				wheels[i] = new GameObject("wheel " + i).transform;
				wheels[i].SetParent(body.transform, false);
			}
			ghost.CoreBody = body.transform;
			ghost.LeftFrontWheel = wheels[0];
			ghost.RightFrontWheel = wheels[1];
			ghost.LeftBackWheel = wheels[2];
			ghost.RightBackWheel = wheels[3];
			return ghost;
		}

		static Color PixelOf(string png)
		{
			var texture = new Texture2D(1, 1);
			Assert.True(texture.LoadImage(File.ReadAllBytes(png)));
			return texture.GetPixel(0, 0);
		}

		// Edit mode: an open track of 100 m over flat ground that its first point overhangs, its pools, and one preview user.
		[Fact]
		public void TrackToolsLayOutSaveAndPreviewATrackInTheEditor()
		{
			EngineHost.playing = false;
			var ground = new GameObject("ground").AddComponent<BoxCollider>();
			ground.size = new Vector3(100f, 1f, 195f);
			ground.transform.position = new Vector3(0f, -0.5f, 102.5f);
			var pools = new GameObject("pools").AddComponent<ObjectsPool>();
			var user = EngineHost.CreatePrefab("track user");
			var vision = user.AddComponent<SplineVisibility>();
			vision.VisionRange = 100f;
			SceneKit.Set(user.AddComponent(typeof(TrackController).Assembly.GetType("Torvivio.Gameplay.Track.TrackUserData")), "_vision", vision);
			foreach (var name in new[] { "point", "checkpoint", "TrackUser" })
				pools.pools.Add(new Pool { poolName = name, prefab = name == "TrackUser" ? user : EngineHost.CreatePrefab(name) });
			var manager = new GameObject("tracks", typeof(TrackManager), typeof(SplineSpawner)).GetComponent<TrackManager>();
			var track = SceneKit.Create("track", manager.transform, typeof(Spline), typeof(TrackModel), typeof(TrackController));
			var spline = track.GetComponent<Spline>();
			spline.AddSplineNode().Position = new Vector3(0f, 5f, 0f);
			spline.AddSplineNode().Position = new Vector3(0f, 5f, 100f);
			var model = track.GetComponent<TrackModel>();
			model.TrackSpline = spline;
			model.TrackPointObjectId = 0;
			model.CheckPointObjectId = 1;
			model.TrackPointCount = 5;
			model.Data = ScriptableObject.CreateInstance<TrackModelData>();
			model.Data.name = "track";
			model.Data.CheckPoints.Add(4);
			var controller = track.GetComponent<TrackController>();
			SceneKit.Set(manager, "_track", controller);
			model.OnValidate();
			controller.OnValidate();
			model.ShowPoints();
			Assert.Equal(new[] { 5f, 0.1f, 0.1f, 0.1f, 0.1f }, model.TrackPointsObjects.Concat(model.CheckPointsObjects).Select(o => o.transform.position.y));
			Assert.Equal(99f, model.CheckPointsObjects[0].transform.position.z, 1);
			model.HidePoints();
			Assert.Empty(model.TrackPointsObjects);
			Assert.Equal(0, pools.pools[0].spawnedCount);

			EngineHost.RegisterResource("track", controller.SaveTrack());
			ContextMenu(manager, "Update Tracks");
			Assert.Equal(new[] { "track" }, manager.LevelNames);
			// The career mode read afresh from the preferences (not Freestyle, which would leave the track without users).
			SceneKit.Set(new CareerModeManager(), "loaded", false);
			manager.SetTrack(0, 1);
			var target = new GameObject("target").AddComponent<EditorTarget>();
			target.Manager = manager;
			target.transform.position = new Vector3(0f, 0f, 60f);
			EngineHost.Step(2);
			var progress = SceneKit.Get<System.Collections.IList>(controller, "_trackUsers")[0];
			Assert.Single(SceneKit.Get<System.Collections.IList>(progress, "LeftPoints"));
		}

		[Fact]
		public void SurfaceSnapPutsTheObjectOnTheGroundWithItsUpAlongTheSlope()
		{
			var ground = new GameObject("ground").AddComponent<BoxCollider>();
			ground.center = new Vector3(0f, -0.5f, 0f);
			ground.size = new Vector3(40f, 1f, 40f);
			ground.transform.rotation = Quaternion.Euler(-20f, 0f, 0f);
			ground.gameObject.layer = 9;
			foreach (bool sphere in new[] { false, true })
			{
				var snap = new GameObject("car", typeof(BoxCollider)).AddComponent<SurfaceSnap>();
				snap.transform.position = new Vector3(0f, 5f, 0f);
				snap.SphereCheck = sphere;
				ContextMenu(snap, "Snap");
				Assert.True(Vector3.Distance(Vector3.zero, snap.transform.position) < 1e-3f);
				Assert.True(Vector3.Angle(ground.transform.up, snap.transform.up) < 0.1f, "up " + snap.transform.up);
				Assert.True(snap.GetComponent<BoxCollider>().enabled);
			}
		}

		[Fact]
		public void LevelToolsNameLevelsAndGiveThemFreeTrackIds()
		{
			var levels = ScriptableObject.CreateInstance<LevelsManager>();
			SceneKit.Set(levels, "_instance", levels);
			var tracks = new TracksSeason { seasonName = "A", levels = new System.Collections.Generic.List<TrackLevel>() };
			var zones = new ZonesSeason { seasonName = "A", levels = new System.Collections.Generic.List<ZoneLevel>() };
			levels.trackSeasonManager.allSeasonsIncludingDisabled.Add(tracks);
			levels.zoneSeasonManager.allSeasonsIncludingDisabled.Add(zones);
			foreach (int id in new[] { 1, 2, 2 })
			{
				tracks.levels.Add(ScriptableObject.CreateInstance<TrackLevel>());
				tracks.levels[tracks.levels.Count - 1].trackId = id;
			}
			zones.levels.Add(ScriptableObject.CreateInstance<ZoneLevel>());
			zones.levels[0].trackId = 4;
			var level = tracks.levels[2];
			level.season = tracks;
			Assert.True(level.SetUniqueTrackId());
			Assert.Equal(3, level.trackId);
			level.SetupPreffNameBasedOnLevelTypeAndId();
			Assert.Equal("track_" + (int)level.levelType + "_3", level.levelPreffName);
			Assert.Equal(3, tracks.pureLevels.Count);
			Assert.False(level.SetUniqueTrackId());

			var maker = new GameObject("levels").AddComponent<LevelsMaker>();
			maker.careerMode = CareerMode.Tracks;
			maker.seasonName = "A";
			for (int i = 0; i < 2; i++)
				typeof(LevelsMaker).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(maker, null);
			Assert.Equal("track season – A", maker.name);

			var balance = new GameObject("balance").AddComponent<GameplayBalance>();
			GlobalOptions.fastTime = true;
			float freeStyleTime = balance.freeStyleTime;
			GlobalOptions.fastTime = false;
			Assert.Equal(balance.freeStyleTestTime, freeStyleTime);
		}

		// Runs the action with the data folder as the current directory, where the tools' relative paths land.
		void InDataFolder(Action action)
		{
			string cwd = Directory.GetCurrentDirectory();
			Directory.CreateDirectory(dataFolder);
			Directory.SetCurrentDirectory(dataFolder);
			try
			{
				action();
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
			}
		}

		[Fact]
		public void GhostToolsSaveLoadAndScrubARecordedRide()
		{
			var ghost = Ghost();
			for (int i = 0; i < 2; i++)
				ghost.DataObject.Data.Add(new GhostData.DataElement { TimeStamp = i, CorePosition = new Vector3(0f, 0f, 10f * i), CoreRotation = Quaternion.identity });
			InDataFolder(() =>
			{
				ghost.Serialize();
				Assert.Equal(new FileInfo(@"Assets\Addons\Torvivio\TorvivioGhost\Serialized Data.txt").Length.ToString(), ghost.SerializedData);
				ghost.Clear();
				ghost.Deserialize();
			});
			Assert.Equal(2, ghost.DataObject.Data.Count);
			ghost.TotalTime = 0.5f;
			ghost.InterpolateData();
			Assert.Equal(new Vector3(0f, 0f, 5f), ghost.CoreBody.position);
			ghost.EditorDataOffset = 1;
			ghost.SampleData();
			Assert.Equal(new Vector3(0f, 0f, 10f), ghost.CoreBody.position);
		}

		[Fact]
		public void CarToolsResolveMeshesCopyPasteAndTuneVertexColours()
		{
			var model = new GameObject("Car");
			var body = SceneKit.Create<MeshFilter>("Body 1", model.transform);
			body.sharedMesh = new Mesh();
			var door = SceneKit.Create<MeshFilter>("Door (2)", body.transform);
			door.sharedMesh = new Mesh();
			var anchor = SceneKit.Create("FR_wheel_anchor", model.transform);
			var source = new FBXSource { MeshSource = model, scale = 2f };
			Assert.Equal("Car/Body 1/Door", source.GetPath(door));
			Assert.Same(door.sharedMesh, source.FindMeshByPath("Car/Body/Door (7)"));
			Assert.Same(anchor.transform, source.FindTransformViaAlias("RL_wheel"));
			source.Copy();
			var pasted = new FBXSource();
			pasted.Paste(null);
			Assert.Equal(2f, pasted.scale);
			Assert.Same(model, pasted.MeshSource);

			var items = new[] { ScriptableObject.CreateInstance<MaterialItem>(), ScriptableObject.CreateInstance<MaterialItem>() };
			foreach (var item in items)
				item.binded_material = new Material(Shader.Find("Car/Paint"));
			items[0].material.color = Color.red;
			((ICopyPaste)items[0]).Copy();
			((ICopyPaste)items[1]).Paste(null);
			Assert.Equal(Color.red, items[1].material.color);

			var tuner = new GameObject("tuner", typeof(MeshFilter)).AddComponent<VertexColorTuner>();
			tuner.orginalMesh = new Mesh { vertices = new Vector3[2], colors = new[] { new Color(0.4f, 0.4f, 0.4f, 0.5f), Color.white } };
			tuner.intensityCorrection = AnimationCurve.Linear(0f, 0f, 1f, 0.5f);
			tuner.OnAwake();
			Assert.Equal(new[] { "RGBA(0.200, 0.200, 0.200, 0.500)", "RGBA(0.500, 0.500, 0.500, 1.000)" },
				tuner.meshFilter.sharedMesh.colors.Select(c => c.ToString()));
			Assert.Equal(Color.white, tuner.orginalMesh.colors[1]);
			var decal = new GameObject("decal").AddComponent<Decal>();
			decal.vertices = new Vector3[3];
			decal._lockList = new[] { true };
			Assert.Equal(new[] { true, false, false }, decal.lockList);
		}

		[Fact]
		public void ColourOffsetsChangeChecksAndFinderMatchesFollowTheEditorsEdits()
		{
			var paint = new HSVOffsetProperty(Color.red);
			paint.Offset_H = 1f / 3f;
			Assert.Equal(Color.green, paint.currentColor);
			paint.Offset_H = -1f / 3f;
			Assert.Equal(Color.blue, paint.currentColor);
			paint.ReadFromString("0.50;-1.00;0.00");
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), paint.currentColor);

			var scale = new ChangeChecker_Float(2f, true);
			scale.ReadNewOffset(3f);
			scale.WriteNew(scale.GetNew());
			scale.CheckExternChange(9f, true);
			Assert.Equal(3f, scale.ReadOrgin());
			var position = new ChangeChecker_Vector2();
			position.WriteOrgin(new Vector2(1f, 1f));
			position.ReadNewOffset(new Vector2(2f, 0f));
			position.WriteNew(position.GetNew());
			position.CheckExternChange(new Vector2(5f, 5f), false, true);
			Assert.Equal(new Vector2(3f, 5f), position.ReadOrgin());

			var test = new GameObject("property test").AddComponent<PropertyTesting.PropertyTest>();
			var finder = (ObjectFinderAttribute)typeof(PropertyTesting.PropertyTest).GetField("MatchFinding", BindingFlags.Instance | BindingFlags.NonPublic)
				.GetCustomAttributes(typeof(ObjectFinderAttribute), false)[0];
			MethodInfo match = typeof(PropertyTesting.PropertyTest).GetMethod(finder.matchFunctionName, BindingFlags.Instance | BindingFlags.NonPublic);
			var images = new[] { "Other", "To Find" }.Select(n => new GameObject(n).AddComponent<UnityEngine.UI.Image>());
			Assert.Equal("To Find", images.Single(i => (bool)match.Invoke(test, new object[] { i })).name);
		}

		[Fact]
		public void RenderingHelpersSwapCubemapsTintBlurRenderSkyboxesAndCountFrames()
		{
			var sun = new GameObject("sun").AddComponent<Light>();
			sun.type = LightType.Directional;
			var screen = new GameObject("screen", typeof(MeshRenderer)).AddComponent<FakeBloomScreen>();
			screen.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
			var gradient = new Gradient();
			gradient.SetKeys(new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
			SceneKit.Set(screen, "gradient", gradient);
			var swap = new GameObject("menu").AddComponent<CubeMapSwap>();
			var body = SceneKit.Create<MeshRenderer>("body", swap.transform);
			swap.mainMenuCubemap = new Cubemap();
			swap.gameplayCubemap = new Cubemap();
			var sky = new GameObject("sky", typeof(Camera)).AddComponent<RenderSkybox>();
			sky.inCamera.backgroundColor = Color.green;
			sky.cubemap = new Cubemap();
			sky.editMode = true;
			var blurPrefab = EngineHost.CreatePrefab("blur");
			blurPrefab.AddComponent<LannoRen.AiTweens.UiTween>();
			blurPrefab.AddComponent<FastBlurOnAwake>();
			var blur = UnityEngine.Object.Instantiate(blurPrefab).GetComponent<LannoRen.AiTweens.UiTween>();
			var fps = new GameObject("fps", typeof(UnityEngine.UI.Text)).AddComponent<FPSCounter>();
			fps.gameObject.SetActive(true);
			var smoothed = new GameObject("smoothed fps", typeof(UnityEngine.UI.Text)).AddComponent<TestFpsCounter>();
			Time.timeScale = 0f;
			EngineHost.Step(1);
			Time.timeScale = 1f;
			EngineHost.Step(120);
			var block = new MaterialPropertyBlock();
			screen.GetComponent<MeshRenderer>().GetPropertyBlock(block);
			Assert.Equal(0.5f, block.GetColor("_TintColor").r, 2);
			body.GetPropertyBlock(block);
			Assert.Same(swap.mainMenuCubemap, block.GetTexture("_Cube"));
			swap.gameplay = true;
			EngineHost.Step(1);
			body.GetPropertyBlock(block);
			Assert.Same(swap.gameplayCubemap, block.GetTexture("_Cube"));
			Assert.Equal(1f, block.GetFloat("_Boost"));
			Assert.Equal(Color.green, SceneKit.Get<Color>(sky.cubemap, "faceColor"));
			Assert.Equal(LannoRen.AiTweens.PlayDirection.Forward, blur.playDirection);
			blur.SelfResetToEnd(LannoRen.AiTweens.PlayDirection.Backward);
			blur.gameObject.SetActive(false);
			blur.gameObject.SetActive(true);
			Assert.Equal(LannoRen.AiTweens.PlayDirection.Backward, blur.playDirection);
			Assert.Equal("060 fps 000σ", fps.GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("60", smoothed.GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void CaptureCamerasRenderTheirFramesToTheFoldersTheirCodeNames()
		{
			var main = new GameObject("main camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			var go = new GameObject("capture");
			var camera = go.AddComponent<Camera>();
			camera.enabled = false;
			camera.backgroundColor = Color.red;
			go.AddComponent<PostProcessingBehaviour>();
			var capture = go.AddComponent<CaptureCamera>();
			capture.storyLine = ScriptableObject.CreateInstance<CaptureStoryLine>();
			var sequence = new AnimationSequence { name = "intro", lenght = 0.09f };
			sequence.startKeyframe = new AnimationKeyframe { rotation = Quaternion.identity, fov = 60f };
			sequence.endKeyframe = new AnimationKeyframe { position = new Vector3(0f, 0f, 10f), rotation = Quaternion.identity, fov = 30f };
			capture.storyLine.animationSequences.Add(sequence);
			capture.sequencesToRender = new[] { true };
			capture.prefix = "take";
			go.AddComponent<SingleCaptureCamera>().fileName = "shot";
			string nas = "//nas.example/public/rendery/";
			Directory.CreateDirectory(nas);
			try
			{
				capture.Render();
				Assert.Equal(new[] { "intro_take_0001.png", "intro_take_0002.png", "intro_take_0003.png" },
					Directory.GetFiles(nas).Select(Path.GetFileName).OrderBy(n => n));
				Assert.Equal(Color.red, PixelOf(nas + "intro_take_0003.png"));
			}
			finally
			{
				Directory.Delete("//nas.example", true);
			}
			Assert.False(main.activeSelf);
			Assert.Equal(new Vector3(0f, 0f, 10f), go.transform.localPosition);
			InDataFolder(() =>
			{
				Directory.CreateDirectory("G:/render");
				ContextMenu(go.GetComponent<SingleCaptureCamera>(), "Capture");
				Assert.Equal(Color.red, PixelOf("G:/render/shot.png"));
			});
			var screen = new GameObject("screen");
			screen.AddComponent<Camera>().backgroundColor = Color.blue;
			var screenCapture = screen.AddComponent<CaptureScreenCamera>();
			EngineHost.Step(1);
			Texture2D taken = null;
			screenCapture.InitScreenCapture(t => taken = t);
			EngineHost.Step(1);
			Assert.Equal(Color.blue, taken.GetPixel(0, 0));
			Assert.Equal(30f, camera.fieldOfView);
		}
	}
}
