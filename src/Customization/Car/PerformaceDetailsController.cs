using System;
using UnityEngine;

namespace Customization.Car {
	[ExecuteInEditMode]
	public class PerformaceDetailsController : MonoBehaviour, ILoadSavePreffsController {
		public ID_SelectionController MyID = new ID_SelectionController();
		[NonSerialized]
		public float[] modifiedRatios;
		[NonSerialized]
		public float modifiedDifferentialRatio;
		[NonSerialized]
		public float steeringAngle;
	
		float[] m_sourceRatios;
		float? m_sourceDifferentialRatio;
		float[] sourceRatios {
			get {
				if (m_sourceRatios == null) {
					// Taken once from the default performance item's physics prefab and cached.
					m_sourceRatios = GetComponent<CarCustomization>().performanceSelectionController.GetDefault().physicPrefab.gearbox.forwardGearRatios;
				}
				return m_sourceRatios;
			}
		}

		float sourceDifferentialRatio {
			get {
				if (m_sourceDifferentialRatio == null) {
					m_sourceDifferentialRatio = GetComponent<CarCustomization>().performanceSelectionController.GetDefault().physicPrefab.differential.gearRatio;
				}
				return m_sourceDifferentialRatio.Value;
			}
		}

		public void Bake(VPVehicleController target) {
			target.gearbox.forwardGearRatios = modifiedRatios;
			target.differential.gearRatio = modifiedDifferentialRatio;
			target.steering.maxSteerAngle = steeringAngle;
		}

		public int gearsCount {
			get {
				return modifiedRatios.Length;
			}
		}

		#region ILoadSavePreffsController implementation

		public void Load (PreffsController preffsController) {
			if (preffsController != null) {
				// Settings are keyed by this controller's ID, so cars with different IDs keep
				// separate values.
				modifiedRatios = preffsController.FloatTab.Get(MyID.ToString() + "_gearsRatio", sourceRatios);
				modifiedDifferentialRatio = preffsController.Float.Get(MyID.ToString() + "_differentialRatio", sourceDifferentialRatio);
				// 60 is the default steering angle, the same as ResetSteeringAngle.
				steeringAngle = preffsController.Float.Get(MyID.ToString() + "_steeringAngle", 60);
			}
		}

		public void Save (PreffsController preffsController) {
			preffsController.FloatTab.Set(MyID.ToString() + "_gearsRatio", modifiedRatios);
			preffsController.Float.Set(MyID.ToString() + "_differentialRatio", modifiedDifferentialRatio);
			preffsController.Float.Set(MyID.ToString() + "_steeringAngle", steeringAngle);
		}

		#endregion

		public void ResetDifferentailRatio() {
			modifiedDifferentialRatio = sourceDifferentialRatio;
		}

		public void ResetSteeringAngle() {
			steeringAngle = 60;
		}

		/// <summary>
		/// Copies only as many entries as modifiedRatios holds, so sourceRatios must be at least
		/// that long.
		/// </summary>
		public void ResetGearRatios() {
			for (int a = 0; a < gearsCount; a++) {
				modifiedRatios[a] = sourceRatios[a];
			}
		}

		public void ResetAll() {
			ResetDifferentailRatio();
			ResetGearRatios();
			ResetSteeringAngle();
		}
	}
}
