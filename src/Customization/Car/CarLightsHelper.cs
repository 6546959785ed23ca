using UnityEngine;
using System.Collections.Generic;

namespace Customization.Car {
	[ExecuteInEditMode]
	[HierarchyWindowExtension.Icon("carlights.psd", typeof(CarLightsHelper))]
	public class CarLightsHelper : MonoBehaviour {
		CarLightsController lastRegistredCarCustomization;
		public List<MeshRenderer> renderers = new List<MeshRenderer>();
	
		/// <summary>
		/// Registering again makes a helper moved under another lights controller follow it.
		/// </summary>
		void OnTransformParentChanged() {
			if (gameObject.activeInHierarchy) {
				OnDisable();
				OnEnable();
			}
		}

		/// <summary>
		/// Registers with the nearest CarLightsController above; with none above, the helper is not
		/// used.
		/// </summary>
		private void OnEnable() {
			var parentCustomization = GetComponentInParent<CarLightsController>();
			if (parentCustomization != null) {
				parentCustomization.RegisterLight(this);
				lastRegistredCarCustomization = parentCustomization;
			}
		}
	
		void OnDisable() {
			if (lastRegistredCarCustomization != null) {
				lastRegistredCarCustomization.UnregisterLight(this);
			}
		}
	}
}
