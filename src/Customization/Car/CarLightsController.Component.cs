using System;
using System.Collections.Generic;
using UnityEngine;

namespace Customization.Car {
	[ExecuteInEditMode]
	public class CarLightsController : MonoBehaviour {
		[NonSerialized]
		private List<CarLightsHelper> carLights = new List<CarLightsHelper>();
		public LightsInfo lightsInfo = new LightsInfo() {
			reverse = 0,
			brake = 0,
			tail = 0,
			warning = 0,
			head = 0
		};

		public void RegisterLight(CarLightsHelper helper) {
			carLights.RemoveAll(x => x == null);
			if(!carLights.Contains(helper))
				carLights.Add(helper);
		}

		public void UnregisterLight(CarLightsHelper helper) {
			carLights.Remove(helper);
		}

		/// <summary>
		/// Only the brake and reverse values reach the shader each frame; the other light values
		/// are not sent from here.
		/// </summary>
		void Update() {
			foreach (CarLightsHelper h in carLights) {
				if (h == null) {
					continue;
				}
				else
					foreach (MeshRenderer renderer in h.renderers) {
						// A property block changes values per renderer without making a copy of
						// the shared material.
						MaterialPropertyBlock block = new MaterialPropertyBlock();
						renderer.GetPropertyBlock(block);
						block.SetFloat("_Handbrake_Lights_Value", lightsInfo.brake);
						block.SetFloat("_Reverse_Lights_Value", lightsInfo.reverse);
						renderer.SetPropertyBlock(block);
					}
				}
			}
		}
	}
