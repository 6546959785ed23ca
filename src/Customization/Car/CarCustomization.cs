using UnityEngine;
using System.Collections.Generic;
using System;

namespace Customization.Car {
	/// <summary>
	/// Runs in the editor too, so the body fit can be previewed outside play mode when
	/// realTimeUpdateInEditor is set.
	/// </summary>
	[ExecuteInEditMode]
	public class CarCustomization : MonoBehaviour, ILoadSavePreffsController {
	
		public ShadowGroup shadowGroup;
		[NonSerialized]
		public bool realTimeUpdateInEditor = true;
		[NonSerialized]
		Transform m_body;
		[NonSerialized]
		SuspensionController m_SuspensionController;
		[NonSerialized]
		PerformaceDetailsController m_TransmissionController;
	
		public CarEngineSoundProperties engineSoundSettings = new CarEngineSoundProperties() {
			filter = 1f,
			pich = 1.2f
		};
	
		//Controllers
		[NonSerialized]
		List<CarGeometryHelper> groundSpacers = new List<CarGeometryHelper>();
		[NonSerialized]
		List<CarGeometryHelper> wheelArches = new List<CarGeometryHelper>();
		float warmSuspensionTime;
	
		[HideInInspector]
		public SelectionController_TireItem tireSelectionController = new SelectionController_TireItem();
		[HideInInspector]
		public SelectionController_CarPerformanceItem
			performanceSelectionController = new SelectionController_CarPerformanceItem();

		public MonoItem monoItem {
			get {
				return GetComponent<MonoItem>();
			}
		}

		Vector3 lastPosition = Vector3.zero;
		Quaternion lastRotation = Quaternion.identity;
		Vector3 currentPosition = Vector3.zero;
		Quaternion currentRotation = Quaternion.identity;

		public static float shadowOriginalScale = 0.2012f;
		public static bool refresh = true;
		[NonSerialized]
		public float yRotation;
		[NonSerialized]
		public Vector3 offset = Vector3.zero;

		public Transform body {
			get {
			 	if (m_body == null) {
					m_body = transform.FindChild("Body");
				}		
				return m_body;
			}
		}

		public bool DoNotFall {
			get;
			set;
		}

		float fall_height;
		float fall_period = 0.25f;
		float fall_amplitude = 0.1f;
		float fall_flat = 0.5f;
		float fall_tlumienie = 6;
		float fall_time = 5;

		public SuspensionController suspensionController {
			get {
				if (m_SuspensionController == null) {
					m_SuspensionController = GetComponentInChildren<SuspensionController>();
				}
				return m_SuspensionController;
			}
		}

		public PerformaceDetailsController transmissionController {
			get {
				if (m_TransmissionController == null) {
					m_TransmissionController = GetComponent<PerformaceDetailsController>();
				}
				return m_TransmissionController;
			}
		}

		#region Controllers
		/// <summary>
		/// Resets the settle timer so every new helper replays the bounce; helpers already listed
		/// are not added twice.
		/// </summary>
		public void RegisterSpacer(CarGeometryHelper spacer) {
	
			//Если есть нулевые - очищаяем начисто
			wheelArches.RemoveAll(x => x == null);
		
			warmSuspensionTime = 0;
			switch (spacer.helperType) {
			case CarGeometryHelperType.GroundSpace:
				if (!groundSpacers.Contains(spacer)) {
					groundSpacers.Add(spacer);
				}
				break;
			case CarGeometryHelperType.WheelArch:
				if (!wheelArches.Contains(spacer))
					wheelArches.Add(spacer);
				break;
			}
		}

		/// <summary>
		/// Removes from both lists, since the helper type may have changed after it was registered.
		/// </summary>
		public void UnregisterSpacer(CarGeometryHelper spacer) {
			groundSpacers.Remove(spacer);
			wheelArches.Remove(spacer);
		}
		#endregion  

		/// <summary>
		/// Each handler is removed before it is added so a repeated enable never subscribes twice.
		/// </summary>
		private void OnEnable() {
			warmSuspensionTime = 0;
		
			tireSelectionController.onSelectedPoor -= OnUpdate;
			tireSelectionController.onSelectedPoor += OnUpdate;
		
			performanceSelectionController.onSelectedPoor -= OnUpdate;
			performanceSelectionController.onSelectedPoor += OnUpdate;

			GlobalTimer.update -= OnUpdate;
			GlobalTimer.update += OnUpdate;

			tireSelectionController.enableOnSelectedCallbacks = true;
			performanceSelectionController.enableOnSelectedCallbacks = true;
		}

		private void OnDisable() {
			tireSelectionController.onSelectedPoor -= OnUpdate;
			performanceSelectionController.onSelectedPoor -= OnUpdate;
			GlobalTimer.update -= OnUpdate;
		}

		/// <summary>
		/// Links every wheel to the wheel arch helper for its corner; false means the fit cannot
		/// run this frame.
		/// </summary>
		bool BindWheelArcherPoints() {
			int sum = 0;
			foreach (Wheel wheel in suspensionController.wheels) {
				if (wheel == null)
					return false;
			
				wheel.wheelArcher = wheelArches.Find(x => x.wheelPosition == wheel.wheelPosition);
			
				if (wheel.wheelArcher == null)
					return false;
			
				sum += (int)wheel.wheelPosition;
			}
			// Holds only if WheelPosition values add to 15 over one wheel of each corner; a
			// missing or doubled corner changes the sum and stops the fit.
			return sum == 15;
		}

		Wheel GetWheel(WheelPosition wheelPosition) {
			return suspensionController.wheels.Find(x => x.wheelPosition == wheelPosition);
		}

		Wheel RightWheel(bool rear) {
			if (rear) {
				return suspensionController.wheels.Find(x => x.wheelPosition == WheelPosition.RearRight);
			}else
				return suspensionController.wheels.Find(x => x.wheelPosition == WheelPosition.FrontRight);
		}

		Wheel LeftWheel(bool rear) {
			if (rear) {
				return suspensionController.wheels.Find(x => x.wheelPosition == WheelPosition.RearLeft);
			}else
				return suspensionController.wheels.Find(x => x.wheelPosition == WheelPosition.FrontLeft);
		}

		public void Fall() {
			OnUpdate(false, true);
		}

		public void InstantBake() {
			OnUpdate(true, false);
		}

		void OnUpdate() {
			OnUpdate(false, false);
		}
	
		/// <summary>
		/// The whole fit is done with the root at the origin and no yaw, and the root offset and
		/// yRotation are put back only at the end; an early return leaves the root at the origin.
		/// </summary>
		void OnUpdate(bool skilLerp, bool resetFall) {
			if (!Application.isPlaying && !realTimeUpdateInEditor) {
				return;
			}
		
			if (wheelArches.Count == 0)
				return;
			
			if (resetFall) {
				warmSuspensionTime = 0;
			}

			// Helper positions are read in world space below, so the root must be neutral while
			// the body is fitted.
			transform.position = Vector3.zero;
			transform.eulerAngles = new Vector3(0, 0, 0);

			// Starts from the last smoothed pose, so the lerps below continue from where the
			// previous frame ended.
			body.transform.position = currentPosition;
			body.transform.rotation = currentRotation;
			
			if (refresh) {
				RefreshBodykit();
			}

			if (gameObject.activeInHierarchy == false)
				return;
			if (!BindWheelArcherPoints())
				return;
			SetupTires();

			CenterAndResetBody();
			SetupWheelsPositions();
			SetupBodyPosition();

			// One rough fit to the rear and front right arches, then numberOfIterations passes
			// that lift the body off the deepest ground point.
			SetupHeight_NoGroundLimits();
			for (int a = 0; a < suspensionController.numberOfIterations; a++)
				SetupHeight_GroundLimits();
		
			//Compute dynamic fall
			float effectivePower = Mathf.Clamp01(fall_time - warmSuspensionTime) / fall_time;
			// Damped cosine: at t = 0 it is 0.1 × (0.5 + 0.25) = 0.075 up; the exp(-6t) term makes
			// it near zero by about one second.
			float amplitude = Mathf.Exp(-warmSuspensionTime * fall_tlumienie) 
				* fall_amplitude 
				* (0.5f * Mathf.Cos(Mathf.PI * warmSuspensionTime / fall_period) + 0.5f * fall_flat);

			// skilLerp takes the fitted pose as it is and makes it the new smoothing start, with
			// no bounce.
			if (skilLerp) {
				lastPosition = currentPosition = body.transform.position;
				lastRotation = currentRotation = body.transform.rotation;
			}else {
				currentPosition = lastPosition  = Vector3.Lerp(lastPosition, body.transform.position 
				                                               + Vector3.up * amplitude, 
				                                               1000 * effectivePower + GlobalTimer.realDeltaTime * 2);
				body.transform.position = lastPosition;
				
			
				currentRotation = lastRotation = Quaternion.Lerp(lastRotation, 
				                                                 body.transform.rotation,
				                                                 effectivePower + GlobalTimer.realDeltaTime * 10);
				body.transform.rotation = lastRotation;
			}
			SetupBodyShadow();
			SetupTireShadow();

			transform.position = offset;
			transform.eulerAngles = new Vector3(0, yRotation, 0);
			// Measured with real delta time, so the bounce still plays when game time is scaled or
			// paused.
			warmSuspensionTime+=GlobalTimer.realDeltaTime;
		
		}

		/// <summary>
		/// Ground spacer furthest below y = 0, or null if none is below ground.
		/// </summary>
		Transform SunkedGroundSpacer {
			get {
				int groundSpacerId = -1;
				float maxSunk = float.MinValue;
				for (int a = 0; a < groundSpacers.Count; a++) {
					float sunk = -groundSpacers[a].transform.position.y;
					if (sunk > 0) {
						if (sunk > maxSunk) {
							maxSunk = sunk;
							groundSpacerId = a;
						}
					}
				}
				if (groundSpacerId != -1) {
					return groundSpacers[groundSpacerId].transform;
				}
				return null;
			}
		}

		/// <summary>
		/// Turns the body about the near right arch so the sunken spacer comes up toward the
		/// ground, then moves the body back so that arch stays in place.
		/// </summary>
		void SetupHeight_GroundLimits() {
			Transform sunkedGroundSpacer = SunkedGroundSpacer;
			float restsunkedGroundSpacerHeight = 0;
			if (sunkedGroundSpacer != null) {
				Vector3 groundSpacerProjection = sunkedGroundSpacer.position.X0();
				restsunkedGroundSpacerHeight = sunkedGroundSpacer.position.y;
			
			
			
				//Выбираем ближнее
				bool leftNear = RightWheel(true).archerProjection.ZDistance(groundSpacerProjection) > RightWheel(false).archerProjection.ZDistance(groundSpacerProjection);
				Wheel nearWheel = RightWheel(leftNear);
				Wheel farWheel = RightWheel(!leftNear);

				//Вычисляем wheelArcherProjection
				Vector3 wheelArcherProjection = RightWheel(leftNear).wheelArcherTransform.position.X0();
			
				Vector3 from = groundSpacerProjection - wheelArcherProjection;
				Vector3 to = (groundSpacerProjection).Z() - wheelArcherProjection;
			
				//Выкорчевываем высоту из вектора вращения
				to.y = Mathf.Lerp(to.y, from.y, suspensionController.iterationsWeights);
				Quaternion groundRotationAdditive = Quaternion.FromToRotation(from, to);
			
				//+поворачиваемся по груз спейсу
				body.transform.rotation = groundRotationAdditive * body.transform.rotation;
			
				//После поворота возвращаемся в wheelArcherProjection
				Vector3 anotherProjection = RightWheel(leftNear).wheelArcherTransform.position;
				body.transform.position += (wheelArcherProjection - anotherProjection).X0();
			}
		}

		/// <summary>
		/// Aligns the rear and front right arches with their wheel projections: move, rotate, then
		/// move again since the turn shifts the rear arch.
		/// </summary>
		void SetupHeight_NoGroundLimits() {
			//Position
			Vector3 bodyPosition = body.position;
			bodyPosition += RightWheel(true).archerProjection - RightWheel(true).wheelArcherTransform.position;
			bodyPosition.x = body.position.x;
			body.position = bodyPosition;
		
			
		
		
			//Rotation
			Vector3 from = (RightWheel(false).wheelArcherTransform.position - RightWheel(true).wheelArcherTransform.position).X0();
			Vector3 to = (RightWheel(false).archerProjection - RightWheel(true).archerProjection).X0();
		
			Quaternion worldRot = Quaternion.FromToRotation(from, to);
		
			body.rotation = worldRot * body.rotation;

			//Последний штрих
			bodyPosition = body.position;
			bodyPosition += RightWheel(true).archerProjection - RightWheel(true).wheelArcherTransform.position;
			// Drops the body one centimetre below the exact fit.
			bodyPosition -= Vector3.up * 0.01f;
			bodyPosition.x = body.position.x;
			body.position = bodyPosition;
		}

		void SetupTires() {
			var currentTireItem = tireSelectionController.currentTemplateItem;
			if (currentTireItem != null && currentTireItem.tireSource != null) {
				suspensionController.tireSource = currentTireItem.tireSource;
			}else Debux.Log("Something wrong");
			suspensionController.SetupWheelsAndTires();
		}

		void CenterAndResetBody() {
			//Body reset
			body.transform.rotation = Quaternion.identity;
			// Only the Z part of the gap is used; X is then put back to zero in local space.
			body.position += (RightWheel(true).archerProjection 
			                  - RightWheel(true).wheelArcherTransform.position
			).Z();
			body.localPosition = body.localPosition.X0();
		}

		void SetupWheelsPositions() {
			foreach (Wheel wheel in suspensionController.wheels) {
				Vector3 delta = (wheel.wheelArcherTransform.position - wheel.archerProjection).Y0();

				wheel.transform.position += delta;
				wheel.transform.parent.position += (wheel.wheelArcherTransform.position - wheel.archerProjection).Y0();
			}
		}

		void SetupBodyPosition() {
			// Average Z of the rear and front right wheel mounts; subtracting it from wheels and
			// body centers the car along Z.
			var deltaZ = (RightWheel(true).transform.parent.localPosition.z + RightWheel(false).transform.parent.localPosition.z) / 2;
			foreach (Wheel wheel in suspensionController.wheels) {
				wheel.transform.parent.localPosition -= Vector3.forward * deltaZ;
			
			}
			body.transform.localPosition -= Vector3.forward * deltaZ;
		}

		/// <summary>
		/// Body shadow spans the furthest ground spacers in Z and twice the largest X reach from
		/// the body.
		/// </summary>
		void SetupBodyShadow() {
			shadowGroup.transform = transform;
			shadowGroup.shadowBody.position = new Vector3(0, 0, body.position.z);

			var shadowGroundL = body.position;
			var shadowGroundR = body.position;
			var shadowGroundV = body.position;


			for (int a = 0; a < groundSpacers.Count; a++) {
				if (groundSpacers[a].transform.position.z > shadowGroundL.z) {
					shadowGroundL = groundSpacers[a].transform.position;
				}
				if (groundSpacers[a].transform.position.z < shadowGroundR.z) {
					shadowGroundR = groundSpacers[a].transform.position;
				}
				if (groundSpacers[a].transform.position.x > shadowGroundV.x) {
					shadowGroundV = groundSpacers[a].transform.position;
				}
			}
			var width = Mathf.Abs(shadowGroundL.z - shadowGroundR.z);
			var length = Mathf.Abs(body.position.x - shadowGroundV.x) * 2;

			// With no spacers both sizes stay zero and the old scale is kept, which also avoids
			// dividing by zero.
			if (width != 0 && length != 0) {
				var helperWidth = shadowGroup.helperFront - shadowGroup.helperRear;
				var helperLength = shadowGroup.helperLeft - shadowGroup.helperRight;

				// Names are crossed: length (X) fills the X scale and width (Z) the Z scale.
				float widthScale = length / helperLength;
				float lengthScale = width / helperWidth;

				shadowGroup.shadowBody.localScale = new Vector3(
					widthScale, 						
					1, 
					lengthScale);
			}
		}

		/// <summary>
		/// Right side shadows get negative X scale to mirror the left; camber widens them by 0.002
		/// per unit and a bigger radius lengthens them.
		/// </summary>
		void SetupTireShadow() {
			foreach (Wheel wheel in suspensionController.wheels) {
				if (wheel.wheelPosition == WheelPosition.FrontLeft) {
					shadowGroup.shadowFL.position = wheel.GetTirePoint(0.5f, 180);
					float scaleX = shadowOriginalScale 
						+ (wheel.axis.camber * 2 / 1000);

					float scaleZ = shadowOriginalScale 
						+ (wheel.radius_metric - wheel.original_radius_metric);

					shadowGroup.shadowFL.localScale = new Vector3(
						scaleX,
						shadowGroup.shadowFL.localScale.y, 
						scaleZ);
				}
				if (wheel.wheelPosition == WheelPosition.FrontRight) {
					shadowGroup.shadowFR.position = wheel.GetTirePoint(0.5f, 180);
					float scaleX = -1 * shadowOriginalScale 
						- (wheel.axis.camber * 2 / 1000);
					float scaleZ = shadowOriginalScale 
						+ (wheel.radius_metric - wheel.original_radius_metric);
					shadowGroup.shadowFR.localScale = new Vector3(
						scaleX,
						shadowGroup.shadowFR.localScale.y, 
						scaleZ);
				}
				if (wheel.wheelPosition == WheelPosition.RearLeft) {
					shadowGroup.shadowRL.position = wheel.GetTirePoint(0.5f, 180);
					float scaleX = shadowOriginalScale 
						+ (wheel.axis.camber * 2 / 1000);
					float scaleZ = shadowOriginalScale 
						+ (wheel.radius_metric - wheel.original_radius_metric);
					shadowGroup.shadowRL.localScale = new Vector3(
						scaleX,
						shadowGroup.shadowRL.localScale.y, 
						scaleZ);
				
				}
				if (wheel.wheelPosition == WheelPosition.RearRight) {
					shadowGroup.shadowRR.position = wheel.GetTirePoint(0.5f, 180);
					float scaleX = -1 * shadowOriginalScale - (wheel.axis.camber * 2 / 1000);
					float scaleZ = shadowOriginalScale + (wheel.radius_metric - wheel.original_radius_metric);
					shadowGroup.shadowRR.localScale = new Vector3(
						scaleX, 
						shadowGroup.shadowRR.localScale.y, 
						scaleZ);
				
				}
			}
		}

		/// <summary>
		/// Turning the bodykit off and on again restarts its components; the static flag means it
		/// happens once for all cars until set again.
		/// </summary>
		void RefreshBodykit() {
			var bodykit = AiTransformUtilities.FindChildInHierarhy(transform, "bodykit");
		
			if (bodykit != null) {
				bodykit.gameObject.SetActive(false);
				bodykit.gameObject.SetActive(true);
			}
			refresh = false;
		}

		#region ILoadSavePreffsController implementation

		public void Load (PreffsController preffsController)
		{
			suspensionController.Load(preffsController);
			tireSelectionController.Load(preffsController);
			performanceSelectionController.Load(preffsController);
		}

		public void Save (PreffsController preffsController)
		{
			suspensionController.Save(preffsController);
			tireSelectionController.Save(preffsController);
			performanceSelectionController.Save(preffsController);
		}

		#endregion
	}
}
