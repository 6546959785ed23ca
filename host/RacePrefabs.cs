// The prefabs and assets a race needs, as the GlobalAssets object of the main menu names them.
using Gameplay;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.Cameras;

namespace DriftHost
{
	public static class RacePrefabs
	{
		/// <summary>Called by the "Main Menu" builder to fill the race prefabs of GlobalAssets.</summary>
		public static void Fill(GlobalAssets assets)
		{
			assets.autoCamPrefab = CameraRig();
			assets.GUIRootForGameplayPrefab = RaceHud.Build();
			assets.trackManagerPrefab = RaceTrack.ManagerPrefab();
			assets.defaultCar = RaceCar.Build();
			assets.playerCustomizationRoot = RaceCar.BuildCustomizationRoot();
			assets.splitScreenManager = SplitScreen(assets.transform);
			assets.ghostMaterial = new Material(Shader.Find("Ai/Ghost")) { name = "Ghost" };
			assets.gameplayCubeMap = new Cubemap { name = "Gameplay Cube Map" };
			PhysicsSettings(assets.transform);
		}

		/// <summary>
		/// The handling assists' tuning (VPArcadeController: steer limit by slip angle, anti-spin by angle), kept with
		/// GlobalAssets: a car wakes with it in the menu, where it is baked, and in the level.
		/// </summary>
		static void PhysicsSettings(Transform parent)
		{
			var settings = SceneKit.Create<GameplayPsychicsSettings>("Gameplay Psychics Settings", parent);
			settings.maxStearAngle = 60;
			settings.arcadeModeMaxStearingAngleRatio = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			settings.proModeMaxStearingAngleRatio = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			settings.torqueSlowerRatio = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		}

		/// <summary>
		/// The chase camera of a player: the AutoCam rig following the car, the PlayerCamera pivot turned by the
		/// camera stick, and the car camera tagged MainCamera (with the player's AudioListener, post-processing, motion
		/// blur and lens flares, the flares switched by graphics quality).
		/// </summary>
		static GameObject CameraRig()
		{
			GameObject rig = EngineHost.CreatePrefab("Camera Rig");
			rig.AddComponent<AutoCam>();
			var pivot = SceneKit.Create<PlayerCamera>("Pivot", rig.transform);
			pivot.transform.localPosition = new Vector3(0f, 0f, 0.4f);
			GameObject camera = SceneKit.Create("Car Camera", pivot.transform, typeof(Camera), typeof(AudioListener), typeof(PostProcessingBehaviour),
				typeof(AmplifyMotionEffect), typeof(FlareLayer), typeof(PerformaceControllers.OverlayScreenEffectPerformaceController));
			camera.tag = "MainCamera";
			pivot.carCamera = camera.GetComponent<Camera>();
			return rig;
		}

		/// <summary>The split screen manager with a post-processing profile per player count.</summary>
		static SplitScreenManager SplitScreen(Transform parent)
		{
			var manager = SceneKit.Create<SplitScreenManager>("Split Screen Manager", parent);
			manager.QualityProfiles = new PostProcessingProfile[4];
			for (int i = 0; i < 4; i++)
			{
				manager.QualityProfiles[i] = ScriptableObject.CreateInstance<PostProcessingProfile>();
				manager.QualityProfiles[i].name = (i + 1) + " players";
			}
			return manager;
		}
	}
}
