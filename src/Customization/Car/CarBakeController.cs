/*
 * Turns a customizable car into a standalone baked GameObject, where each mesh renderer is copied
 * onto a new object at the same world pose and shares its mesh with either its own material or a
 * ghost material. The public Bake entry point builds a root, which is either a fresh instance of
 * the selected physics prefab or an empty object. It adds body, lights and particle containers,
 * then calls BakeWheels and BakeLightsControllerAndHelper. With physics it also calls
 * BakeColliders, BakeParticles and SetupPsyhics, and it ends with SetupAudio. CopyLocation
 * positions every new object and leaves it at the scene root until it is reparented.
 */
namespace Customization.Car
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;

	using LannoRen.Functionality.Customization;

	using Gameplay;
	using GameplayTempNS;

	/// <summary>
	/// Baking all stuff to one gameobject.
	/// </summary>
	public static class CarBakeController
	{
		/// <summary>
		/// Holds the texture of a ReflectionProbe found by the most recent Bake call, or null when
		/// that call found none.
		/// </summary>
		private static Texture cubemap = null;
	
		/// <summary>
		/// Baking source car to objets.
		/// </summary>
		public static GameObject Bake (MonoItem source, bool bakePhysics, bool bakeGhost, Player player = null)
		{
			// Reset first, so a scene without a reflection probe leaves null here rather than the
			// texture from an earlier bake.
			cubemap = null;

			ReflectionProbe reflectionProbe = GameObject.FindObjectOfType<ReflectionProbe>();

			if (reflectionProbe != null)
			{
				cubemap = reflectionProbe.texture;
			}

			// The source must carry a CarCustomization. Its selected performance template supplies
			// the physics prefab, and the same object provides the details controller, the lights
			// controller and the child lights helper.
			CarCustomization carCustomization = source.gameObject.GetComponent<CarCustomization>();
	
			VPVehicleController vehicleController = null;
			VPVehicleController sourceVehicilePhisics = carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab;
			PerformaceDetailsController performanceDetailsController = carCustomization.GetComponent<PerformaceDetailsController>();
			CarLightsController carLightsController = carCustomization.GetComponent<CarLightsController>();
			CarLightsHelper carLightsHelper = carCustomization.GetComponentInChildren<CarLightsHelper>();
		
			// When a player is given, the car's ID, the performance template's ID and the
			// template's horsepower are recorded on it before baking. The cast truncates the
			// horsepower to an int.
			if (player != null) {
				player.currentCarID = source.itemCore.MyID.value;
				player.currentCarLevelID = carCustomization.performanceSelectionController.currentTemplateItem.itemCore.MyID.value;
				player.currentEngineHP = (int) CarSpecComponents.GetHP(carCustomization.performanceSelectionController.currentTemplateItem);
			}
	
			Transform root;

			// With physics, the root is a new instance of the template's physics prefab: it
			// receives the performance details and is then moved onto the customization object's
			// world pose. Without physics, the root is an empty object at that pose.
			if (bakePhysics)
			{
				vehicleController = GameObject.Instantiate(sourceVehicilePhisics);
				performanceDetailsController.Bake(vehicleController);
				root = vehicleController.transform;
				CarBakeController.CopyLocation(carCustomization.transform, root);
				Debux.Log(root == null);
			}
			else
			{
				root = CarBakeController.CopyLocation(carCustomization.transform);
			}
		
			// Three containers are created at the body's world pose. The lights helper root is
			// filled by the body bake on the next lines, which routes light renderers into it
			// instead of into the body.
			Transform lightsElementsRoot = CarBakeController.CopyLocation(carCustomization.body);
			Transform lightsController    = CarBakeController.CopyLocation(carCustomization.body);
			Transform bodyRoot           = CarBakeController.Bake(carCustomization.body, bakeGhost, true, lightsElementsRoot);
			Transform particles          = CarBakeController.CopyLocation(carCustomization.body);

			// CarTransforms on the root is the index that later steps fill: the body here, wheels
			// in BakeWheels, and colliders and exhaust spawners only when physics is baked.
			CarTransforms carTransforms = root.gameObject.AddComponent<CarTransforms>();

			carTransforms.body = bodyRoot;

			root.name = "car" + (bakePhysics ? " with physics" : string.Empty) + (bakeGhost == true ? " ghost" : string.Empty);
		
			bodyRoot.name          = "body";
			root.name              = "baked car";
			particles.name         = "particles";
			lightsElementsRoot.name = "lights helper";
			lightsController.name  = "lights controller";

			// Parenting happens after every object is placed. Unity keeps world pose when
			// reparenting, so each container stays where CopyLocation put it. The resulting chain
			// is root > body > lights controller > lights helper, with particles also under body.
			bodyRoot.transform.parent          = root;
			particles.transform.parent         = bodyRoot;
			lightsController.transform.parent  = bodyRoot;
			lightsElementsRoot.transform.parent = lightsController;
		
			// Wheels
			CarBakeController.BakeWheels(carCustomization, vehicleController, carTransforms, bakePhysics, bakeGhost);
		
			// Lights
			CarBakeController.BakeLightsControllerAndHelper(carLightsController, carLightsHelper, lightsElementsRoot, lightsController);

			// Colliders
			if (bakePhysics == true)
			{
				// Colliders, exhaust spawners and gearbox setup exist only on a physics root.
				// BakeColliders and BakeParticles read the live customization body, not the baked
				// copy.
				Transform colliders = BakeColliders(carCustomization.body);

				carTransforms.colliders = colliders;
				colliders.transform.parent = bodyRoot;
				colliders.name = "colliders";
				
				CarBakeController.BakeParticles(carCustomization, carTransforms, particles);
				
				// SetupPsyhics expects DZVehicleController and VPStandartInput_DFII components on
				// the instantiated physics prefab.
				SetupPsyhics(vehicleController);
			}
		
			// Sound
			SetupAudio(carTransforms, carCustomization);
	
			// The returned root has no parent; CarCacheManager.CacheCar stores it in a MonoCache,
			// which deactivates it.
			return root.gameObject;
		}
	
		/// <summary>
		/// Baking wheels without suspension.
		/// </summary>
		public static void BakeWheels(CarCustomization carCustomization, VPVehicleController vehicleController, CarTransforms carTransforms,  bool bakePhysics, bool bakeGhost)
		{
			// Each suspension wheel is baked, wrapped in a parent object at the baked mesh's
			// position, parented under the car root and stored in the CarTransforms slot for its
			// position.
			foreach (Wheel wheel in carCustomization.suspensionController.wheels)
			{
				Transform wheelMeshBaked = CarBakeController.Bake(wheel.transform, bakeGhost);

				Transform wheelMeshParent = new GameObject().transform;

				wheelMeshParent.transform.position = wheelMeshBaked.transform.position;
			
				// The wrapper takes only the wheel's z angle: it is kept for right wheels and
				// negated for left ones. For example, a z of 5 becomes 5 on the right and -5 (read
				// back as 355) on the left. With physics, this same z is later copied onto the
				// wheel collider.
				if (wheel.wheelPosition == WheelPosition.FrontRight || wheel.wheelPosition == WheelPosition.RearRight)
				{
					wheelMeshParent.localEulerAngles = new Vector3(0, 0, wheelMeshBaked.localEulerAngles.z);
				}
				else
				{
					wheelMeshParent.localEulerAngles = new Vector3(0, 0, -wheelMeshBaked.localEulerAngles.z);
				}
			
				wheelMeshBaked.name  = "wheel " + wheel.wheelPosition.ToString();
				wheelMeshParent.name = "wheelParent " + wheel.wheelPosition.ToString();
			
				wheelMeshBaked.transform.parent = wheelMeshParent.transform;
				wheelMeshParent.transform.parent  = carTransforms.transform;
			
				// GetComponentsInChildren includes the baked wheel itself and lists transforms in
				// hierarchy order. The last two entries are moved from the wheel onto its wrapper
				// and renamed, so the wheel needs at least two transforms. For example, with 6
				// entries, indices 5 and 4 move.
				Transform[] brakeParts = wheelMeshBaked.GetComponentsInChildren<Transform>();
			
				int i = brakeParts.Length;
			
				i--;
			
				for (int j = i; j > i - 2; j--)
				{
					brakeParts[j].transform.parent = wheelMeshParent;
					brakeParts[j].name = "brakePart";
				}

				switch (wheel.wheelPosition) {
				case WheelPosition.FrontRight:
					carTransforms.w_fr = wheelMeshBaked;
					break;
				case WheelPosition.FrontLeft:
					carTransforms.w_fl = wheelMeshBaked;
					break;
				case WheelPosition.RearRight:
					carTransforms.w_rr = wheelMeshBaked;
					break;
				case WheelPosition.RearLeft:
					carTransforms.w_rl = wheelMeshBaked;
					break;
				}

				// Physics wheels map front to axles[0] and rear to axles[1]. Each collider gets
				// its axle's suspension height and the wrapper's z angle, and its center x is
				// zeroed while y and z are kept.
				if (bakePhysics == true)
				{
					VPWheelCollider vpWheelCollider = null;
				
					switch (wheel.wheelPosition)
					{
						case WheelPosition.FrontRight:
							vpWheelCollider = vehicleController.axles[0].rightWheel;

							vpWheelCollider.suspensionDistance = carCustomization.suspensionController.frontAxis.suspensionHeight;

							vpWheelCollider.transform.localEulerAngles = new Vector3(vpWheelCollider.transform.localEulerAngles.x, vpWheelCollider.transform.localEulerAngles.y, wheelMeshParent.localEulerAngles.z);
							vpWheelCollider.center = new Vector3(0, vpWheelCollider.center.y, vpWheelCollider.center.z);
							break;
						case WheelPosition.FrontLeft:
							vpWheelCollider = vehicleController.axles[0].leftWheel;
						
							vpWheelCollider.suspensionDistance = carCustomization.suspensionController.frontAxis.suspensionHeight;
						
							vpWheelCollider.transform.localEulerAngles = new Vector3(vpWheelCollider.transform.localEulerAngles.x, vpWheelCollider.transform.localEulerAngles.y, wheelMeshParent.localEulerAngles.z);
							vpWheelCollider.center = new Vector3(0, vpWheelCollider.center.y, vpWheelCollider.center.z);
							break;
						case WheelPosition.RearRight:
							vpWheelCollider = vehicleController.axles[1].rightWheel;
						
							vpWheelCollider.suspensionDistance = carCustomization.suspensionController.rearAxis.suspensionHeight;
						
							vpWheelCollider.transform.localEulerAngles = new Vector3(vpWheelCollider.transform.localEulerAngles.x, vpWheelCollider.transform.localEulerAngles.y, wheelMeshParent.localEulerAngles.z);
							vpWheelCollider.center = new Vector3(0, vpWheelCollider.center.y, vpWheelCollider.center.z);
							break;
						case WheelPosition.RearLeft:
							vpWheelCollider = vehicleController.axles[1].leftWheel;
						
							vpWheelCollider.suspensionDistance = carCustomization.suspensionController.rearAxis.suspensionHeight;
						
							vpWheelCollider.transform.localEulerAngles = new Vector3(vpWheelCollider.transform.localEulerAngles.x, vpWheelCollider.transform.localEulerAngles.y, wheelMeshParent.localEulerAngles.z);
							vpWheelCollider.center = new Vector3(0, vpWheelCollider.center.y, vpWheelCollider.center.z);
							break;
					}
				
					// The collider sits 0.025 below the customization wheel's world position, uses
					// the wheel's metric radius, and drives the baked wheel mesh through
					// wheelTransform.
					vpWheelCollider.transform.position = wheel.transform.position - Vector3.up * 0.025f;
				
					vpWheelCollider.radius = wheel.radius_metric;
					vpWheelCollider.wheelTransform = wheelMeshBaked;
				
					// Left wheel meshes are mirrored on x only when physics is baked; other bakes
					// leave them unmirrored.
					if (wheel.wheelPosition == WheelPosition.FrontLeft || wheel.wheelPosition == WheelPosition.RearLeft)
					{
						wheelMeshBaked.transform.localScale = new Vector3(-wheelMeshBaked.transform.localScale.x, wheelMeshBaked.transform.localScale.y, wheelMeshBaked.transform.localScale.z);
					}
				}
			}
		}
	
		/// <summary>
		/// Baking all particles fx.
		/// </summary>
		public static void BakeParticles(CarCustomization carCustomization, CarTransforms carTransforms, Transform particlesRoot)
		{
			// Only helpers marked ExhaustSpawner become spawners, and each one yields an empty
			// object at the helper's world pose under the particles container. A new list replaces
			// the old one, so a repeat call drops earlier entries.
			CarGeometryHelper[] carGeometryHelpers = carCustomization.body.GetComponentsInChildren<CarGeometryHelper>();
		
			carTransforms.exhaustParticleSpawners = new List<Transform>();
		
			foreach (CarGeometryHelper carGeomatryHelper in carGeometryHelpers)
			{
				if (carGeomatryHelper.helperType == CarGeometryHelperType.ExhaustSpawner)
				{
					Transform particleEffectParent = CarBakeController.CopyLocation(carGeomatryHelper.transform);
				
					particleEffectParent.transform.parent = particlesRoot;
				
					carTransforms.exhaustParticleSpawners.Add(particleEffectParent);
				}
			}
		}
	
		/// <summary>
		/// Setup lights controller and helper.
		/// </summary>
		public static void BakeLightsControllerAndHelper(CarLightsController carLightCntroller, CarLightsHelper carLightHelper, Transform lightRoot, Transform lightRootController)
		{
			// Fresh lights components are added to the bake roots; the passed-in source components are not read.
			lightRootController.gameObject.AddComponent<CarLightsController>();
			lightRoot.gameObject.AddComponent<CarLightsHelper>();
		
			// This runs after the body bake has moved light renderers under lightRoot. The new
			// helper's renderers list becomes every MeshRenderer under that root.
			lightRoot.GetComponent<CarLightsHelper>().renderers = lightRoot.GetComponentsInChildren<MeshRenderer>().ToList();
		}

		/// <summary>
		/// Setups the psyhics.
		/// </summary>
		/// <param name="target">Target.</param>
		public static void SetupPsyhics(VPVehicleController target)
		{
			// A gearsShiftingMode of 0 selects the manual gearbox with direct braking; any other
			// value selects automatic with continuous throttle and brake.
			target.gearbox.type = target.GetComponent<DZVehicleController>().gearsShiftingMode == 0 ? VehiclePhysics.Gearbox.Type.Manual : VehiclePhysics.Gearbox.Type.Automatic;
			target.GetComponent<VPStandartInput_DFII>().throttleAndBrakeMode = target.GetComponent<DZVehicleController>().gearsShiftingMode == 0 ? VPStandartInput_DFII.ThrottleAndBrakeMode.DirectBraking : VPStandartInput_DFII.ThrottleAndBrakeMode.Continuous;
		}
	
		/// <summary>
		/// Setups the audio.
		/// </summary>
		public static void SetupAudio(CarTransforms target, CarCustomization carCustomization) {
			// Sound values come from the VPAudio and engine of the template's physics prefab
			// asset, not from the baked instance, so they are set whether or not physics was
			// baked.
			target.carEngineSoundProperties.filter = carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab.GetComponent<VPAudio>().engineSoundPrefab.filter;
			target.carEngineSoundProperties.pich   = carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab.GetComponent<VPAudio>().engineSoundPrefab.overalPich;
			target.carEngineSoundProperties.minRPM = carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab.GetComponent<VPAudio>().engineSoundPrefab.minRPMToBOV;
			// The top RPM sits 800 below the limiter and is truncated to an int. For example, a
			// limiter of 7500.5 gives 6700.
			target.carEngineSoundProperties.maxRPM = (int) (carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab.engine.rpmLimiterMax - 800);
		}
	
		/// <summary>
		/// Baking all colliders and create own from all supported :  mesh, box, sphere colliders.
		/// </summary>
		/// <returns>The colliders.</returns>
		/// <param name="root">Root.</param>
		public static Transform BakeColliders(Transform root) {
			// Each collider under root (on active objects) gets its own empty object at the
			// collider's world pose, placed under the returned container. Box, sphere, mesh and
			// capsule colliders are rebuilt with their shape values. Any other collider type
			// leaves an object with its default name and only the layer copied.
			Transform result = CarBakeController.CopyLocation(root);

			Collider[] colliders = root.GetComponentsInChildren<Collider>();

			foreach (Collider collider in colliders) {
				Transform colliderRoot = null;
				colliderRoot = CarBakeController.CopyLocation(collider.transform);
				colliderRoot.parent = result;
				
				BoxCollider     boxCollider     = collider as BoxCollider;
				SphereCollider  sphereCollider  = collider as SphereCollider;
				MeshCollider    meshCollider    = collider as MeshCollider;
				CapsuleCollider capsuleCollider = collider as CapsuleCollider;
				
				if (boxCollider != null) {
					BoxCollider target = colliderRoot.gameObject.AddComponent<BoxCollider>();
					
					// Shared material and shape values are copied, plus convex for mesh copies; the
					// rest of the settings, such as trigger, keep Unity defaults.
					target.sharedMaterial = collider.sharedMaterial;
					target.size           = boxCollider.size;
					target.center         = boxCollider.center;

					colliderRoot.name = "box";
				}

				if (sphereCollider != null) {
					SphereCollider target = colliderRoot.gameObject.AddComponent<SphereCollider>();
					
					target.sharedMaterial = collider.sharedMaterial;
					target.radius         = sphereCollider.radius;
					target.center         = sphereCollider.center;

					colliderRoot.name = "sphere";
				}

				if (meshCollider != null) {
					MeshCollider target = colliderRoot.gameObject.AddComponent<MeshCollider>();
					
					target.sharedMaterial = collider.sharedMaterial;
					target.sharedMesh     = meshCollider.sharedMesh;
					target.convex         = meshCollider.convex;

					colliderRoot.name = "mesh";
				}

				if (capsuleCollider != null) {
					CapsuleCollider target = colliderRoot.gameObject.AddComponent<CapsuleCollider>();
					
					target.sharedMaterial = capsuleCollider.sharedMaterial;
					target.radius         = capsuleCollider.radius;
					target.center         = capsuleCollider.center;
					target.height         = capsuleCollider.height;

					colliderRoot.name = "capsule";
				}

				// The layer is copied for every entry, so layer-based collision filtering matches
				// the source.
				colliderRoot.gameObject.layer = collider.gameObject.layer;
			}

			return result;
		}

		/// <summary>
		/// Baking all meshes from object to mesh gameobjects.
		/// </summary>
		public static Transform Bake(Transform root, bool bakeGhost, bool bakeLights = false, Transform lightsRoot = null) {
			// Only MeshRenderers that also have a MeshFilter are copied. Each copy is a new object
			// at the source renderer's world pose that shares the source mesh. It goes under the
			// result, or under lightsRoot when bakeLights is set and some CarLightsHelper lists
			// that renderer.
			Transform result = CarBakeController.CopyLocation(root);
		
			MeshRenderer[] meshRenderers = root.GetComponentsInChildren<MeshRenderer>();

			List<MeshRenderer> lightsMeshRenderers = new List<MeshRenderer> ();

			if (bakeLights) {
				CarLightsHelper[] carLightHelpers    = root.GetComponentsInChildren<CarLightsHelper>();

				foreach (CarLightsHelper carLightsHelper in carLightHelpers) {
					lightsMeshRenderers.AddRange(carLightsHelper.renderers);
				}
			}

			foreach (MeshRenderer meshRenderer in meshRenderers) {
				// Objects tagged dontBake are left out of ghost bakes only; normal bakes include
				// them.
				if (meshRenderer.tag == "dontBake" && bakeGhost == true) {
					continue;
				}

				Transform meshRoot = null;

				MeshFilter meshFilter = meshRenderer.GetComponent<MeshFilter>();

				if (meshFilter != null) {
					if (bakeLights && lightsMeshRenderers.Contains(meshRenderer)) {
						meshRoot = CarBakeController.CopyLocation(meshFilter.transform);
						// Light copies keep the source object's name, while body copies keep the
						// default new-object name.
						meshRoot.name = meshRenderer.transform.name;

						meshRoot.parent = lightsRoot;
						
						MeshFilter newMeshResult     = meshRoot.gameObject.AddComponent<MeshFilter>();
						MeshRenderer newMeshRenderer = meshRoot.gameObject.AddComponent<MeshRenderer>();
						
						newMeshResult.sharedMesh = meshFilter.sharedMesh;
							
						// Non-ghost copies share the source material. When the source has a
						// MeshTextureBinding, its current property block is copied with _Boost
						// forced to 1. Ghost copies use the global ghost material instead.
						if (bakeGhost == false) {
							newMeshRenderer.sharedMaterial = meshRenderer.sharedMaterial;
							
							var mtb = meshRenderer.GetComponent<MeshTextureBinding>();
							if(mtb != null)
							{
								MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();
								meshRenderer.GetPropertyBlock (_propertyBlock);
								
								_propertyBlock.SetFloat ("_Boost", 1);
								
								newMeshRenderer.SetPropertyBlock (_propertyBlock);
							}
						}
						else {
							newMeshRenderer.sharedMaterial = GlobalAssets.instance.ghostMaterial;
						}
					}
					else {
						meshRoot = CarBakeController.CopyLocation(meshFilter.transform);
						meshRoot.parent = result;

						MeshFilter newMeshResult     = meshRoot.gameObject.AddComponent<MeshFilter>();
						MeshRenderer newMeshRenderer = meshRoot.gameObject.AddComponent<MeshRenderer>();

						newMeshResult.sharedMesh = meshFilter.sharedMesh;

						if (bakeGhost == false) {
							newMeshRenderer.sharedMaterial = meshRenderer.sharedMaterial;
							
							var mtb = meshRenderer.GetComponent<MeshTextureBinding>();
							if(mtb != null)
							{
								MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();
								meshRenderer.GetPropertyBlock (_propertyBlock);
								
								_propertyBlock.SetFloat ("_Boost", 1);
								
								newMeshRenderer.SetPropertyBlock (_propertyBlock);
							}
						}
						else {
							newMeshRenderer.sharedMaterial = GlobalAssets.instance.ghostMaterial;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Copies the location to new gameobject in root of hierarchy.
		/// </summary>
		private static Transform CopyLocation(Transform source) {
			// The new object is parented to source, zeroed locally, then unparented. Unity keeps
			// world pose on unparenting, so the object ends at the scene root with source's world
			// position, rotation and approximate world scale.
			Transform target = new GameObject().transform;
		
			target.parent                = source;
			target.localRotation         = Quaternion.identity;
			target.localScale            = Vector3.one;
			target.localPosition         = Vector3.zero;
			target.parent                = null;
		
			return target;
		}
	
		/// <summary>
		/// Copies the location to target transform.
		/// </summary>
		private static void CopyLocation(Transform source, Transform target) {
			// Applies the same steps to an existing target, which loses any previous parent; Bake
			// uses it to move the physics root onto the customization's pose.
			target.parent                = source;
			target.localRotation         = Quaternion.identity;
			target.localScale            = Vector3.one;
			target.localPosition         = Vector3.zero;
			target.parent                = null;
		}
	}
}
