// The default car as its prefab holds it: the customizable car (body with its ground spacers and lights, wheel arches,
// suspension with four wheels, shadows, tire and engine items) and the physics prefab the engine item names (the VPP
// vehicle with its input, warm-up, assists, engine sound, exhaust and sparks). CarBakeController bakes the two into the
// race car.
using System.Collections.Generic;
using Customization;
using Customization.Car;
using UnityEngine;
using VehiclePhysics;

namespace DriftHost
{
	public static class RaceCar
	{
		static readonly string[] Corners = { "FL", "FR", "RL", "RR" };
		static readonly WheelPosition[] Positions = { WheelPosition.FrontLeft, WheelPosition.FrontRight, WheelPosition.RearLeft, WheelPosition.RearRight };

		/// <summary>The car prefab (GlobalAssets.defaultCar); parent null makes it a prefab root.</summary>
		public static CarCustomization Build(Transform parent = null)
		{
			GameObject root = parent == null ? EngineHost.CreatePrefab("Default Car") : SceneKit.Create("Default Car", parent);
			MonoItem item = root.AddComponent<MonoItem>();
			item.itemCore.MyID.OverwriteOld("CCN1");
			item.itemCore.itemName.termName = "default car";
			item.isFree = true;
			CarCustomization car = root.AddComponent<CarCustomization>();
			root.AddComponent<PerformaceDetailsController>().MyID.OverwriteOld("CCN1 performance");
			// Head and tail lights on.
			root.AddComponent<CarLightsController>().lightsInfo = new LightsInfo { head = 1f, tail = 1f };
			car.performanceSelectionController.MyID.OverwriteOld("CCN1 engine");
			car.performanceSelectionController.collections.Add(Collection<CarPerformanceItem, CarPerformanceItemCollection>(Engine()));
			car.tireSelectionController.MyID.OverwriteOld("CCN1 tires");
			car.tireSelectionController.collections.Add(Collection<TireItem, TireItemCollection>(Tires()));

			Transform body = Part("Body", root.transform, new Vector3(0f, 0.6f, 0f));
			body.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.2f, 4.4f);
			Helper("Exhaust Spawner", body, new Vector3(0.5f, -0.3f, -2.2f), CarGeometryHelperType.ExhaustSpawner, WheelPosition.RearRight);
			// The body's lowest points (bumpers and sills) that must stay above the ground.
			Helper("Ground Front", body, new Vector3(0f, -0.45f, 2.2f), CarGeometryHelperType.GroundSpace, WheelPosition.FrontRight);
			Helper("Ground Rear", body, new Vector3(0f, -0.45f, -2.2f), CarGeometryHelperType.GroundSpace, WheelPosition.RearRight);
			Helper("Ground Left", body, new Vector3(-0.9f, -0.84f, 0f), CarGeometryHelperType.GroundSpace, WheelPosition.FrontLeft);
			Helper("Ground Right", body, new Vector3(0.9f, -0.84f, 0f), CarGeometryHelperType.GroundSpace, WheelPosition.FrontRight);
			var lights = SceneKit.Create<CarLightsHelper>("Lights", body);
			lights.renderers.Add(Part("Head Lights", lights.transform, new Vector3(0f, 0f, 2.2f)).GetComponent<MeshRenderer>());
			lights.renderers.Add(Part("Tail Lights", lights.transform, new Vector3(0f, 0f, -2.2f)).GetComponent<MeshRenderer>());
			var suspension = SceneKit.Create<SuspensionController>("Suspension", root.transform);
			suspension.MyID.OverwriteOld("CCN1 suspension");
			for (int i = 0; i < 4; i++)
			{
				var corner = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.3f);
				Helper("Wheel Arch " + Corners[i], body, corner + new Vector3(0f, 0.05f, 0f) - body.localPosition, CarGeometryHelperType.WheelArch, Positions[i]);
				Transform anchor = SceneKit.Create("Anchor " + Corners[i], suspension.transform).transform;
				anchor.localPosition = corner;
				var wheel = SceneKit.Create<Wheel>("Wheel " + Corners[i], anchor);
				wheel.wheelPosition = Positions[i];
				foreach (string part in new[] { "Tire", "Rim", "brakes" })
					Part(part, wheel.transform, Vector3.zero);
			}
			Transform shadows = SceneKit.Create("Shadows", root.transform).transform;
			foreach (string name in new[] { "Shadow", "Shadow FL", "Shadow FR", "Shadow RL", "Shadow RR" })
				SceneKit.Create(name, shadows);
			// The body shadow's edges at scale 1: the body's ground spacers size it.
			string[] edges = { "Helper Front", "Helper Rear", "Helper Left", "Helper Right" };
			Vector3[] at = { new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, -2f), new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f) };
			for (int i = 0; i < edges.Length; i++)
				SceneKit.Create(edges[i], shadows).transform.localPosition = at[i];
			return car;
		}

		/// <summary>The garage's customization root prefab (GlobalAssets.playerCustomizationRoot) holding the car.</summary>
		public static CustomizationRoot BuildCustomizationRoot()
		{
			GameObject prefab = EngineHost.CreatePrefab("Player Customization Root");
			var root = prefab.AddComponent<CustomizationRoot>();
			root.target = Build(prefab.transform).monoItem;
			return root;
		}

		static TCollection Collection<T, TCollection>(T item) where T : Object, IItemCore where TCollection : Collection<T>
		{
			var collection = ScriptableObject.CreateInstance<TCollection>();
			collection.items.Add(item);
			return collection;
		}

		static TireItem Tires()
		{
			var tires = ScriptableObject.CreateInstance<TireItem>();
			tires.itemCore.MyID.OverwriteOld("street tires");
			tires.tireSource.curvature_normal = AnimationCurve.Linear(0f, 1f, 1f, 1f);
			tires.tireSource.curvature_streched = AnimationCurve.Linear(0f, 1f, 1f, 1f);
			tires.tireSource.stretchedMesh = tires.tireSource.nonStretchedMesh = TireMesh();
			return tires;
		}

		/// <summary>The engine item: its physics prefab is the race car's VPP vehicle.</summary>
		static CarPerformanceItem Engine()
		{
			var engine = ScriptableObject.CreateInstance<CarPerformanceItem>();
			engine.itemCore.MyID.OverwriteOld("CCN1 stock engine");
			engine.itemCore.itemName.termName = "stock engine";
			engine.carID = "CCN1";
			engine.isFree = true;
			engine.rpmToPower = 6000f;
			engine.rpmToTorque = 4000f;
			engine.physicPrefab = Physics();
			return engine;
		}

		/// <summary>
		/// The VPP vehicle prefab with its axles' wheel colliders; the bake puts the baked wheels (named "wheel FrontLeft"
		/// etc.) and the body under a copy of it. Its engine gives peakRpmTorque at its peak rpm (engine upgrades give more).
		/// </summary>
		public static VPVehicleController Physics(float peakRpmTorque = 320f)
		{
			GameObject go = EngineHost.CreatePrefab("Car Physics");
			go.AddComponent<Rigidbody>().mass = 1200f;
			var vehicle = go.AddComponent<DZVehicleController>();
			vehicle.steering.maxSteerAngle = 60f;
			vehicle.engine.peakRpmTorque = peakRpmTorque;
			vehicle.axles = new VPAxle[2];
			for (int a = 0; a < 2; a++)
			{
				vehicle.axles[a] = new VPAxle();
				vehicle.axles[a].leftWheel = SceneKit.Create<VPWheelCollider>("WheelCollider " + Corners[2 * a], go.transform);
				vehicle.axles[a].rightWheel = SceneKit.Create<VPWheelCollider>("WheelCollider " + Corners[2 * a + 1], go.transform);
			}
			go.AddComponent<VPStandartInput_DFII>();
			go.AddComponent<VPWarmpUp>();
			go.AddComponent<VPAudio>().engineSoundPrefab = EngineSoundPrefab();
			go.AddComponent<VPArcadeController>();
			go.AddComponent<VPExhaustController>();
			go.AddComponent<SparkEmitter>();
			var exhaust = SceneKit.Create<Exhaust>("Exhaust", go.transform);
			exhaust.partices = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				exhaust.partices[i] = SceneKit.Create("Flame " + i, exhaust.transform).transform;
				exhaust.partices[i].gameObject.SetActive(false);
			}
			return vehicle;
		}

		static EngineSound EngineSoundPrefab()
		{
			GameObject go = EngineHost.CreatePrefab("Engine Sound");
			var sound = go.AddComponent<EngineSound>();
			sound.turbineSound = Source("Blow Off", go.transform, 0.6f);
			sound.gearShiftSound = Source("Gear Shift", go.transform, 0.3f);
			sound.haveTurbine = true;
			sound.overalVolume = 1f;
			sound.upVolume = 1f;
			sound.downVolume = 0.7f;
			sound.filter = 1f;
			sound.overalPich = 1f;
			sound.minRPMToBOV = 3000;
			var samples = new List<EngineFrequencySampleCollection>();
			foreach (int rpm in new[] { 2000, 5000 })
			{
				var collection = new EngineFrequencySampleCollection { rmp = rpm, range = 3000f, fullLoad = new EngineSample() };
				collection.fullLoad.audioSource = Source("Engine " + rpm, go.transform, 2f);
				collection.fullLoad.audioSource.loop = true;
				collection.volumeDeformation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
				samples.Add(collection);
			}
			sound.engineFrequencySampleCollection = samples.ToArray();
			return sound;
		}

		static AudioSource Source(string name, Transform parent, float seconds)
		{
			var source = SceneKit.Create<AudioSource>(name, parent);
			source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
			return source;
		}

		static void Helper(string name, Transform parent, Vector3 localPosition, CarGeometryHelperType type, WheelPosition position)
		{
			var helper = SceneKit.Create<CarGeometryHelper>(name, parent);
			helper.transform.localPosition = localPosition;
			helper.helperType = type;
			helper.wheelPosition = position;
		}

		static Mesh box;
		static Material paint;

		/// <summary>A piece of the car drawn with a mesh (the bake copies every mesh renderer).</summary>
		static Transform Part(string name, Transform parent, Vector3 localPosition)
		{
			if (box == null)
			{
				box = new Mesh { name = "Box", vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };
				paint = new Material(Shader.Find("Standard")) { name = "Paint" };
			}
			GameObject go = SceneKit.Create(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.transform.localPosition = localPosition;
			go.GetComponent<MeshFilter>().sharedMesh = box;
			go.GetComponent<MeshRenderer>().sharedMaterial = paint;
			return go.transform;
		}

		/// <summary>A tire ring of the source radius (0.3048 m) and width (0.2032 m), as the tire fitting expects.</summary>
		static Mesh TireMesh()
		{
			var vertices = new Vector3[32];
			for (int i = 0; i < 16; i++)
			{
				float angle = i * Mathf.PI / 8f;
				var ring = new Vector3(0f, Mathf.Cos(angle) * 0.3048f, Mathf.Sin(angle) * 0.3048f);
				vertices[i] = ring + Vector3.right * 0.1016f;
				vertices[16 + i] = ring - Vector3.right * 0.1016f;
			}
			return new Mesh { name = "Tire", vertices = vertices, uv = new Vector2[32], normals = new Vector3[32] };
		}
	}
}
