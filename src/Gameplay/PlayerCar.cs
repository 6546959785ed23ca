/*
 * Wraps one player's baked vehicle. Setup binds a DZVehicleController and caches its Rigidbody and
 * warm-up component. SetupPosition places the car at the level start and recalculates the axle
 * centres. RigInfo turns the controller's packed integer data into speed, RPM and gear readings.
 * Setup must run before SetupPosition, which uses gameObject, rigidBody and vehicleControler.
 */
namespace Gameplay
{
	using UnityEngine;
	using UnityEngine.UI;

	using UnityStandardAssets.Cameras;

	using GameplayTempNS;

	public class PlayerCar
	{
		public GameObject gameObject;
		public Player player;
		public Rigidbody rigidBody;
		public DZVehicleController vehicleControler;
		public VPWarmpUp vpWarmUp;
		public RigInfo rigInfo;
	
		// Start position offsets
		public Vector3[] startPositionOffsets = GameplayBalance.instance.startPositionOffsets;

		/// <summary>
		/// Axle centres are kept in the vehicle's local space; only the front one is also stored in
		/// world space.
		/// </summary>
		public Vector3 localFrontAxisCenter = Vector3.zero;
		public Vector3 localRearAxisCenter = Vector3.zero;

		public Vector3 initialFrontAxisCenter = Vector3.zero;

		public PlayerCar(Player player) {
			this.player = player;
		}

		public void CalculateFrontAxisCenter()
		{
			// Each centre is the midpoint of its axle's two wheel local positions, with axles[0]
			// as front and axles[1] as rear. For example, (-0.8,0,1.4) and (0.8,0,1.4) give
			// (0,0,1.4).
			localFrontAxisCenter = 0.5f * (vehicleControler.axles[0].leftWheel.transform.localPosition + vehicleControler.axles[0].rightWheel.transform.localPosition);
			localRearAxisCenter = 0.5f * (vehicleControler.axles[1].leftWheel.transform.localPosition + vehicleControler.axles[1].rightWheel.transform.localPosition);

			initialFrontAxisCenter = vehicleControler.transform.TransformPoint (localFrontAxisCenter);
		}
	
		/// <summary>
		/// Setup the specified vehicle on root.
		/// </summary>
		public void Setup(DZVehicleController vehicle)
		{
			rigInfo = new RigInfo ();
			rigInfo.playerCar = this;

			gameObject = vehicle.gameObject;

			// The cached vehicle is cloned inactive, so it is activated here before Initialize
			// receives the player.
			gameObject.SetActive(true);

			vehicleControler = vehicle;

			vehicleControler.Initialize (player);
			
			rigidBody = gameObject.GetComponent<Rigidbody>();
			
			vpWarmUp = gameObject.GetComponent<VPWarmpUp>();
			
			vpWarmUp.player = player;
		
			rigidBody = gameObject.GetComponent<Rigidbody>();
		}
	
		/// <summary>
		/// Setups the position based by start tracker position.
		/// </summary>
		public void SetupPosition(bool restartPhysics = true)
		{
			StartPosition startPosition = null;
			Level        level          = LevelsManager.instance.currentLevel;
		
				// When the car came through the main menu, the current level's start is used.
				// Otherwise the start comes from the active level of the CircuitDrift level maker.
				// For any non-Freestyle mode, the start is rebuilt 6 units behind the track's
				// start point, facing along its forward direction.
				if (!CarCacheManager.carLoadedWithoutMainMenu) {
					if (level.careerMode != CareerMode.Freestyle) {
						GlobalAssets.instance.levelsManager.currentLevel.startPosition = new StartPosition (GlobalAssets.instance.TracksContainer.Track.StartPoint - GlobalAssets.instance.TracksContainer.Track.StartPointForward * 6.0f, Quaternion.LookRotation (GlobalAssets.instance.TracksContainer.Track.StartPointForward, Vector3.up));
						startPosition = level.startPosition;
					}

					startPosition = level.startPosition;
		
					if (GameplayController.numberOfGameplayPlayers > 1) {
						// With more than one player, the per-player offset is rotated into the
						// start's frame, and playerId must index startPositionOffsets. For
						// example, an offset of (2,0,0) on a start facing +z moves the car 2 units
						// along +x.
						startPosition = new StartPosition (startPosition.position + startPosition.rotation * startPositionOffsets [player.playerId], startPosition.rotation);
					}
				}
				else {
					Level gameplayLevel = GameplaySceneController.instance.GetLevelMaker(null, CareerMode.CircuitDrift).activeLevelObject.level;

					if (gameplayLevel != null) {
						if (level.careerMode != CareerMode.Freestyle) {
							gameplayLevel.startPosition = new StartPosition (GlobalAssets.instance.TracksContainer.Track.StartPoint - GlobalAssets.instance.TracksContainer.Track.StartPointForward * 6.0f, Quaternion.LookRotation (GlobalAssets.instance.TracksContainer.Track.StartPointForward, Vector3.up));
						}

						startPosition = gameplayLevel.startPosition;
						
						if (GameplayController.numberOfGameplayPlayers > 1) {
							startPosition = new StartPosition (startPosition.position + startPosition.rotation * startPositionOffsets [player.playerId], startPosition.rotation);
						}
					}
				}
		
			// With no start position the car stays where it is, but the axle centres are still
			// recalculated.
			if(startPosition != null)
			{
				gameObject.transform.position = startPosition.position;
				gameObject.transform.LookAt(startPosition.position + startPosition.forward);
		
				AutoCam autoCam = (AutoCam)AbstractTargetFollower.instance;
		
				if (GhostController.instance != null) {
					GhostController.instance.Setup(gameObject.transform);
				}
		
				autoCam.Reset();
		
				// Velocities are zeroed before Reposition, so no motion from before the move
				// carries over.
				if (restartPhysics) {
					this.rigidBody.velocity = Vector3.zero;
					this.rigidBody.angularVelocity = Vector3.zero;
					this.vehicleControler.Reposition(startPosition.position, startPosition.rotation);
				}
			}
		
			CalculateFrontAxisCenter();
		}
	
		public class RigInfo {
			public PlayerCar playerCar;

			public const float mps_to_kmph = 3.6f;
			public const float mps_to_mph = 2.236936f;

			public RigInfo() { }

			public float rmp { 
				get { 
					// Each reading fetches the packed array again through data.Get(1). Element 1
					// is divided by 1000 in integer arithmetic before becoming a float; for
					// example, 6999 gives 6.
					int[] data = playerCar.vehicleControler.data.Get(1);
					return data [1] / 1000;
				} 
			}

			public float speedMPS {
				get { 
					int[] data = playerCar.vehicleControler.data.Get(1);
					// Element 0 is divided by 1000 and made non-negative; for example, -12500
					// gives 12.5.
					return Mathf.Abs(data [0] / 1000.0f);
				}
			}

			public float speedKMPH {
				get {
					return speedMPS * mps_to_kmph;
				}
			}

			public float speedMPH {
				get {
					return speedMPS * mps_to_mph;
				}
			}

			public int gearBox { 
				get {
					int[] data = playerCar.vehicleControler.data.Get(1);
					// The gear is element 11 of the same array, returned unchanged.
					return data [11];
				}
			}
		}
	}
}
