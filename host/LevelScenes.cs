// The level scenes the level data names (Season.seasonSceneName, a freestyle level's sceneName), each with what a race
// needs (GameplaySceneController with a LevelsMaker per season and mode played there and a LevelController per level,
// CommonLevelObjects, the ObjectsPool with the track's pools, TimeController, the light, the event system
// and the spark emitter), the ground with its ground materials, an off-road patch and a wall, the scenery the graphics
// quality and the debug options switch, and each level's track under Resources at its TrackPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Gameplay;
using PerformaceControllers;
using UnityEngine;
using UnityEngine.PostProcessing;
using VehiclePhysics;

namespace DriftHost
{
	public static class LevelScenes
	{
		public static void Register()
		{
			LevelsManager data = GameData.LevelsManager;
			var scenes = new List<string>();
			foreach (Level level in GameData.Levels)
			{
				if (level.careerMode != CareerMode.Freestyle)
					EngineHost.RegisterResource(level.TrackPath, RaceTrack.Data(level.careerMode == CareerMode.CircuitDrift));
			}
			// The model the debug option InstantiatePrefab puts in a race: a placeholder car body.
			GameObject debugModel = EngineHost.CreatePrefab("CarModelDebug");
			Model("Body", debugModel.transform, new Vector3(0f, 0.6f, 0f), new Vector3(1.8f, 1.2f, 4.4f));
			EngineHost.RegisterResource("CarModelDebug", debugModel);
			foreach (Season season in Seasons(data))
				scenes.Add(season.seasonSceneName);
			foreach (FreestyleLevel level in data.frystyleModeManager.levels)
				scenes.Add(level.sceneName);
			for (int i = 0; i < scenes.Count; i++)
			{
				string scene = scenes[i];
				if (!string.IsNullOrEmpty(scene) && scenes.IndexOf(scene) == i)
					EngineHost.RegisterScene(scene, () => Build(scene));
			}
		}

		static IEnumerable<Season> Seasons(LevelsManager data)
		{
			foreach (ZonesSeason season in data.zoneSeasonManager.allSeasonsIncludingDisabled)
				yield return season;
			foreach (TracksSeason season in data.trackSeasonManager.allSeasonsIncludingDisabled)
				yield return season;
		}

		static void Build(string scene)
		{
			LevelsManager data = GameData.LevelsManager;
			SceneKit.Create<TimeController>("Time Controller");
			SceneKit.Create<SteeringWheelForceFeedback>("Steering Wheel Force Feedback");
			SceneKit.Create<ObjectsPool>("Objects Pool").pools = RaceTrack.Pools();
			var common = SceneKit.Create<CommonLevelObjects>("Common Level Objects");
			var names = new List<string>();
			foreach (Level level in GameData.Levels)
			{
				if (level.commonObjectsNames != null)
					names.AddRange(level.commonObjectsNames.FindAll(n => !names.Contains(n)));
			}
			foreach (string name in names)
				SceneKit.Create(name, common.transform).SetActive(false);
			SceneKit.Create<Light>("Directional light");
			var events = SceneKit.Create("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem), typeof(UnityEngine.EventSystems.StandaloneInputModule),
				typeof(UnityEngine.EventSystems.TouchInputModule), typeof(UnityEngine.EventSystems.StandaloneMultiTouchInputModule), typeof(Rewired.Integration.UnityUI.RewiredStandaloneInputModule), typeof(EventSystemType));
			events.GetComponent<EventSystemType>().type = EventSystemType.Type.Mouse;
			var sparks = SceneKit.Create("Sparks", null, typeof(ParticleSystem), typeof(SparkPatticleEmitter));
			Ground(sparks.GetComponent<SparkPatticleEmitter>());
			Scenery();

			var controller = SceneKit.Create<GameplaySceneController>("Gameplay Scene Controller");
			foreach (FreestyleLevel level in data.frystyleModeManager.levels)
			{
				if (level.sceneName == scene)
					Maker(controller.transform, CareerMode.Freestyle, level.seasonName, new List<Level> { level });
			}
			foreach (ZonesSeason season in data.zoneSeasonManager.allSeasonsIncludingDisabled)
			{
				if (season.seasonSceneName == scene)
					Maker(controller.transform, CareerMode.CircuitDrift, season.seasonName, season.pureLevels);
			}
			foreach (TracksSeason season in data.trackSeasonManager.allSeasonsIncludingDisabled)
			{
				if (season.seasonSceneName == scene)
					Maker(controller.transform, CareerMode.Tracks, season.seasonName, season.pureLevels);
			}
		}

		/// <summary>
		/// Where the off-road patch and the wall are: straight ahead of the start (the start is at x 0 facing +z and
		/// the track turns right), the dirt from z 40 to 80 (x -10 to 10), the wall across z 120 (x -20 to 20).
		/// </summary>
		static readonly Vector3 DirtCenter = new Vector3(0f, 0f, 60f), DirtSize = new Vector3(20f, 0.1f, 40f);
		static readonly Vector3 WallCenter = new Vector3(0f, 1f, 120.5f), WallSize = new Vector3(40f, 2f, 1f);

		/// <summary>
		/// The ground (asphalt, its top at y 0), the off-road patch (dirt, a little above it) and the wall, each a box
		/// collider; the ground materials (VPGroundMaterialManager: road for asphalt, off-road for dirt) with their
		/// marks and particles, switched by graphics quality (GroundMaterialPerformaceController, which also sizes the
		/// sparks).
		/// </summary>
		static void Ground(SparkPatticleEmitter sparks)
		{
			var asphalt = new PhysicMaterial { name = "Asphalt" };
			var dirt = new PhysicMaterial { name = "Dirt" };
			Box("Ground", new Vector3(60f, -0.5f, 0f), new Vector3(400f, 1f, 400f)).sharedMaterial = asphalt;
			Box("Dirt Patch", DirtCenter + new Vector3(0f, 0.02f - DirtSize.y / 2f, 0f), DirtSize).sharedMaterial = dirt;
			Box("Wall", WallCenter, WallSize);

			// Made inactive and woken once its fields are set, as a scene's objects wake after loading.
			GameObject materials = SceneKit.Create("Ground Materials");
			materials.SetActive(false);
			var manager = materials.AddComponent<VPGroundMaterialManager>();
			manager.groundMaterials = new[] { Surface("Asphalt", asphalt, GroundSurfaceType.Road, materials.transform), Surface("Dirt", dirt, GroundSurfaceType.Offroad, materials.transform) };
			materials.AddComponent<GroundMaterialPerformaceController>().sparkPatticleEmitter = sparks;
			materials.SetActive(true);
		}

		static BoxCollider Box(string name, Vector3 center, Vector3 size)
		{
			var box = SceneKit.Create<BoxCollider>(name);
			box.transform.position = center;
			box.size = size;
			return box;
		}

		static GroundMaterial Surface(string name, PhysicMaterial physicMaterial, GroundSurfaceType type, Transform parent)
		{
			return new GroundMaterial
			{
				physicMaterial = physicMaterial,
				surfaceType = type,
				marksRenderer = SceneKit.Create<VPGroundMarksRenderer>(name + " Skidmarks", parent),
				particleEmitter = SceneKit.Create<VPGroundParticleEmitter>(name + " Particles", parent)
			};
		}

		/// <summary>
		/// The scenery, off the track: the roots the debug options Grass, Humans, Foliage, Cars and Others find by name,
		/// crowds thinned by graphics quality (ProxyPopulation), meshes shown near the main camera (AutoLod), and the
		/// global performance controller.
		/// </summary>
		static void Scenery()
		{
			SceneKit.Create<GlobalPerformaceController>("Global Performance Controller");
			Group("Grass", "Grass Tuft", new Vector3(-5f, 0f, -20f), 4, true);
			Group("Foliage", "Tree", new Vector3(-40f, 0f, -10f), 4, true);
			Group("Cars", "Parked Car", new Vector3(-40f, 0f, 60f), 3, false);
			Group("Other", "Barrier", new Vector3(60f, 0f, 70f), 4, true);
			Transform humans = SceneKit.Create("Humans").transform;
			for (int c = 0; c < 2; c++)
			{
				Transform crowd = Group("Crowd " + c, "Human", new Vector3(70f + 20f * c, 0f, -70f), 6, false);
				crowd.SetParent(humans, false);
				// Woken once its members stand, as in a loaded scene.
				crowd.gameObject.AddComponent<ProxyPopulation>();
			}
		}

		/// <summary>A root holding a row of models, 5 m apart along x, with an AutoLod when asked.</summary>
		static Transform Group(string name, string member, Vector3 position, int count, bool autoLod)
		{
			Transform root = SceneKit.Create(name).transform;
			root.position = position;
			for (int i = 0; i < count; i++)
				Model(member + " " + i, root, new Vector3(5f * i, 0.5f, 0f), Vector3.one);
			if (autoLod)
				root.gameObject.AddComponent<AutoLod>();
			return root;
		}

		static Mesh box;
		static Material material;

		/// <summary>A placeholder model: a box mesh of the given size.</summary>
		static Transform Model(string name, Transform parent, Vector3 localPosition, Vector3 size)
		{
			if (box == null)
			{
				box = new Mesh { name = "Box", vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };
				material = new Material(Shader.Find("Standard")) { name = "Placeholder" };
			}
			GameObject go = SceneKit.Create(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.transform.localPosition = localPosition;
			go.transform.localScale = size;
			go.GetComponent<MeshFilter>().sharedMesh = box;
			go.GetComponent<MeshRenderer>().sharedMaterial = material;
			return go.transform;
		}

		/// <summary>
		/// What `show` prints of a level besides the race: each player camera's post-processing profile and motion blur,
		/// and the debug models put in the race.
		/// </summary>
		public static void Show(TextWriter output)
		{
			if (!GameplayController.inGamePlay)
				return;
			foreach (Player player in GameplayController.players)
			{
				if (player.playerCar == null || player.playerCamera == null)
					continue;
				var post = player.playerCamera.GetComponentInChildren<PostProcessingBehaviour>();
				var blur = player.playerCamera.GetComponentInChildren<AmplifyMotionEffect>();
				output.WriteLine("camera player " + player.playerId + ": post-processing " + (post != null && post.profile != null ? post.profile.name : "none")
					+ ", motion blur " + (blur != null && blur.enabled ? "on" : "off"));
			}
			foreach (Transform model in Object.FindObjectsOfType<Transform>())
			{
				if (model.name == "CarModelDebug(Clone)")
					output.WriteLine(string.Format(CultureInfo.InvariantCulture, "debug model at x {0:0}, z {1:0}", model.position.x, model.position.z));
			}
		}

		/// <summary>A season's LevelsMaker with one LevelController per level, the level in the slot of its mode.</summary>
		static void Maker(Transform parent, CareerMode mode, string seasonName, List<Level> levels)
		{
			var maker = SceneKit.Create<LevelsMaker>(mode + " – " + seasonName, parent);
			maker.careerMode = mode;
			maker.seasonName = seasonName;
			maker.levelControllers = new List<LevelController>();
			foreach (Level level in levels)
			{
				var controller = SceneKit.Create<LevelController>(level.levelName, maker.transform);
				controller.zoneLevel = level as ZoneLevel;
				controller.trackLevel = level as TrackLevel;
				controller.freeStyleLevel = level as FreestyleLevel;
				if (mode == CareerMode.Freestyle)
					SceneKit.Create("Start Position", controller.transform).transform.position = new Vector3(0f, 0f, -6f);
				maker.levelControllers.Add(controller);
			}
		}
	}
}
