using UnityEngine;
using System;

namespace Customization.Car {
	[HierarchyWindowExtension.Icon("helper.psd", typeof(CarGeometryHelper))]
	[ExecuteInEditMode]
	public class CarGeometryHelper : MonoBehaviour {
		CarCustomization lastRegistredCarCustomization;
		Wheel lastRegistredWheel;
		[NonSerialized]
		public int gizmoMark;
	
		public CarGeometryHelperType helperType;
		public WheelPosition wheelPosition = WheelPosition.FrontRight;
	
		/// <summary>
		/// Registering again makes a helper moved under another car leave the old one and join the
		/// new one.
		/// </summary>
		void OnTransformParentChanged() {
			if (gameObject.activeInHierarchy) {
				OnDisable();
				OnEnable();
			}
		}
	
		/// <summary>
		/// Registers with the nearest CarCustomization above; a brake helper also links itself to
		/// the nearest Wheel above.
		/// </summary>
		private void OnEnable() {
			var parentCustomization = GetComponentInParent<CarCustomization>();
			if (parentCustomization != null) {
				parentCustomization.RegisterSpacer(this);
				lastRegistredCarCustomization = parentCustomization;
			}
			if (helperType == CarGeometryHelperType.BrakePosition) {
				var parentAxis = GetComponentInParent<Wheel>();
				if (parentAxis != null) {
					parentAxis.brakePositionHelper = this;
					lastRegistredWheel = parentAxis;
				}
			}
		}
	
		void OnDisable() {
			if (lastRegistredCarCustomization != null) {
				lastRegistredCarCustomization.UnregisterSpacer(this);
			}
			// Clears the wheel link only if it still points here, so a newer helper keeps its
			// slot.
			if (lastRegistredWheel != null && lastRegistredWheel.brakePositionHelper == this) {
				lastRegistredWheel.brakePositionHelper = null;
			}
		}

		/// <summary>
		/// Renames helpers by type in the editor so arches and ground points are easy to find in
		/// the hierarchy.
		/// </summary>
		void OnValidate() {
			if (gameObject.activeInHierarchy && !Application.isPlaying) {
				if (helperType == CarGeometryHelperType.WheelArch) {
					if (name != "Wheel Arch") {
						name = "Wheel Arch";
					}
				}else
					if (helperType == CarGeometryHelperType.GroundSpace) {
						if (name != "Ground Space") {
							name = "Ground Space";
						}
					}
			}
		}
	}
}
