// The garage: the players' customization car prefab (RaceCar's car plus a part slot with two parts, each
// with two paint sockets, a body slot whose panels hold the body's paint socket with two paints, and two engine
// upgrades), the garage and presets panels opened by the main menu's "Garage" button with its presets, performance
// (engines, buying, gears, differential, steering), suspension and paints panels, the menu and garage cameras, and
// `garage part` / `garage car` / `garage camera`.
using System.Globalization;
using System.IO;
using System.Linq;
using Customization;
using Customization.Car;
using Gameplay;
using LannoRen.Functionality;
using LannoRen.Functionality.Customization;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;
using static DriftHost.MenuKit;

namespace DriftHost
{
	public static class Garage
	{
		/// <summary>GlobalAssets.playerCustomizationRoot: the default car with its parts, paints and engines.</summary>
		public static CustomizationRoot CustomizationRoot()
		{
			CustomizationRoot root = RaceCar.BuildCustomizationRoot();
			MonoItem car = root.target;
			Transform body = car.transform.Find("Body");

			var paints = new SelectionController_MaterialItem { alias = "paint" };
			paints.MyID.OverwriteOld("CCN1 paint");
			var paintCollection = ScriptableObject.CreateInstance<MaterialCollection>();
			foreach (string name in new[] { "white paint", "red paint" })
			{
				var paint = ScriptableObject.CreateInstance<MaterialItem>();
				paint.name = name;
				paint.itemCore.MyID.OverwriteOld(name);
				paint.itemCore.itemName.termName = name;
				paint.binded_material = new Material(Shader.Find("Ai Vehicle/Carpaint")) { name = name };
				// The swatch the paints panel's grid shows.
				paint.colorSwatchSettings.color_a = paint.colorSwatchSettings.color_b = name == "red paint" ? new Color(0.8f, 0.1f, 0.1f) : Color.white;
				paintCollection.items.Add(paint);
			}
			paints.collections.Add(paintCollection);

			// The body panels: the one item of the car's body slot, holding the body's paint socket.
			var bodies = new SelectionController_MonoItem { alias = "body" };
			bodies.MyID.OverwriteOld("CCN1 body");
			var bodyCollection = ScriptableObject.CreateInstance<MonoItemCollection>();
			GameObject panels = EngineHost.CreatePrefab("body panels");
			var bodyItem = panels.AddComponent<MonoItem>();
			bodyItem.itemCore.MyID.OverwriteOld("CCN1 body panels");
			bodyItem.itemCore.itemName.termName = "body panels";
			bodyItem.isFree = true;
			Default(paints, paintCollection.items[0]);
			bodyItem.selectionControllers_materialItem.Add(paints);
			panels.AddComponent<MeshTextureBinding>().alias = "paint";
			PaintAnchor(panels, "paint");
			bodyCollection.items.Add(bodyItem);
			bodies.collections.Add(bodyCollection);

			var parts = new SelectionController_MonoItem { alias = "spoiler" };
			parts.MyID.OverwriteOld("CCN1 spoiler");
			var partCollection = ScriptableObject.CreateInstance<MonoItemCollection>();
			foreach (string name in new[] { "low spoiler", "wing spoiler" })
			{
				GameObject prefab = EngineHost.CreatePrefab(name);
				var part = prefab.AddComponent<MonoItem>();
				part.itemCore.MyID.OverwriteOld(name);
				part.itemCore.itemName.termName = name;
				part.isFree = true;
				// Two paint sockets: the wing and the stand it sits on.
				foreach (string alias in new[] { "spoiler paint", "spoiler stand paint" })
				{
					var spoilerPaints = new SelectionController_MaterialItem { alias = alias };
					spoilerPaints.MyID.OverwriteOld("CCN1 " + alias);
					spoilerPaints.collections.Add(paintCollection);
					Default(spoilerPaints, paintCollection.items[0]);
					part.selectionControllers_materialItem.Add(spoilerPaints);
				}
				prefab.AddComponent<MeshTextureBinding>().alias = "spoiler paint";
				PaintAnchor(prefab, "spoiler paint");
				var stand = SceneKit.Create<MeshTextureBinding>("Stand", prefab.transform);
				stand.alias = "spoiler stand paint";
				PaintAnchor(stand.gameObject, "spoiler stand paint");
				partCollection.items.Add(part);
			}
			parts.collections.Add(partCollection);
			car.selectionControllers_monoItem.Add(parts);
			SceneKit.Create<Anchor3d>("Spoiler Slot", body).alias = "spoiler";
			car.selectionControllers_monoItem.Add(bodies);
			SceneKit.Create<Anchor3d>("Body Slot", body).alias = "body";

			var engines = car.GetComponent<CarCustomization>().performanceSelectionController.collections[0];
			CarPerformanceItem stock = engines.items[0];
			engines.items.Add(Engine(stock, "sport engine", 380f, 1000));
			engines.items.Add(Engine(stock, "race engine", 450f, 900000));
			// The defaults Unity's serializer would have made (the first item of each slot).
			CarCustomization customization = car.GetComponent<CarCustomization>();
			Default(parts, partCollection.items[0]);
			Default(bodies, bodyItem);
			Default(customization.performanceSelectionController, stock);
			Default(customization.tireSelectionController, customization.tireSelectionController.collections[0].items[0]);
			return root;
		}

		/// <summary>Where a paint socket sits on its part (its selection indicator points there).</summary>
		static void PaintAnchor(GameObject part, string alias)
		{
			var anchor = part.AddComponent<Anchor3d>();
			anchor.anchorType = AnchorType.PaintSelection;
			anchor.alias = alias;
		}

		static void Default<T, TCollection>(SelectionController<T, TCollection> controller, IItemCore item) where T : Object, IItemCore where TCollection : Collection<T>
		{
			controller.ID_DefaultItem = new ID_Item();
			controller.ID_DefaultItem.OverwriteOld(item.itemCore.MyID);
			if ((object)controller.ID_item == null)
				controller.ID_item = new ID_Item();
		}

		/// <summary>An engine upgrade: the stock car's physics with more torque at the engine's peak.</summary>
		static CarPerformanceItem Engine(CarPerformanceItem stock, string name, float peakRpmTorque, int price)
		{
			var engine = Object.Instantiate(stock);
			engine.itemCore.MyID.OverwriteOld(name);
			engine.itemCore.itemName.termName = name;
			engine.isFree = false;
			engine.price = price;
			engine.physicPrefab = RaceCar.Physics(peakRpmTorque);
			return engine;
		}

		/// <summary>Called by the "Main Menu" builder after MenuGui: the garage panel and the main menu's Garage button.</summary>
		public static GaragePanel Build(Transform canvas)
		{
			var garage = UiPanel<GaragePanel>("GaragePanel", canvas);
			var presets = UiPanel<PresetsPanel>("Presets", garage.transform);
			var icons = SceneKit.Get<System.Collections.Generic.List<LannoRen.AiTweens.Tween>>(presets, "m_Icons");
			for (int i = 0; i < 3; i++)
			{
				var button = UiRect("Preset " + (i + 1), presets.transform).gameObject.AddComponent<Button>();
				icons.Add(ShowTween(UiRect("Icon", button.transform).gameObject));
			}
			Shows(garage, presets);
			Binding(UiButton("PresetPrevious", presets.transform, "previous"), presets, presets, "Previous");
			Binding(UiButton("PresetNext", presets.transform, "next"), presets, presets, "Next");
			SceneKit.Set(garage, "m_PresetsPanel", presets);
			Panel mainMenu = canvas.GetComponentsInChildren<Panel>(true).First(p => p.name == "MainMenu");
			Cameras(canvas);
			mainMenu.gameObject.AddComponent<CameraSwitch>().CameraId = "start";
			var steer = garage.gameObject.AddComponent<CameraSteer>();
			steer.HorizontalMove = RewiredConsts.Action.CameraHorizontal;
			steer.VerticalMove = RewiredConsts.Action.CameraVertical;
			garage.GetComponent<CameraSwitch>().CameraId = "garage";
			PerformacePanel performance = Performance(garage.transform);
			SceneKit.Set(garage, "performacePanel", performance);
			Smart(UiButton("Performance", garage.transform, "performance"), garage, Open(performance));
			Smart(UiButton("Suspension", garage.transform, "suspension"), garage, Open(Suspension(garage.transform)));
			Smart(UiButton("Paints", garage.transform, "paints"), garage, Open(Paints(garage.transform)));
			Spec(SceneKit.Get<CarSpecComponents>(garage, "carSpecComponents"), garage.transform);
			Smart(UiButton("Back", garage.transform, "back"), garage, GoBack());

			Toolbar buttons = mainMenu.GetComponentInChildren<Toolbar>(true);
			Smart(UiToolbarButton("Garage", buttons, "garage"), mainMenu, Open(garage));
			return garage;
		}

		/// <summary>The paints panel: a chooser of paint slots, a chooser of paints for the slot, the swatch grid, the
		/// socket list's rows (one per paint slot, clicked to pick the part to paint).</summary>
		static PaintsPanel Paints(Transform parent)
		{
			var paints = UiPanel<PaintsPanel>("PaintsPanel", parent);
			Transform t = paints.transform;
			SceneKit.Set(paints, "m_ControllerChooser", Chooser(paints, "PaintSlot"));
			SceneKit.Set(paints, "m_ItemChooser", Chooser(paints, "Paint"));
			var grid = SceneKit.Create<MaterialGrid>("MaterialGrid", t);
			// The swatch template stays hidden; the grid shows copies of it.
			var swatch = UiWidget<Image>("Swatch", grid.transform);
			swatch.gameObject.SetActive(false);
			SceneKit.Set(grid, "m_CellTemplate", swatch);
			SceneKit.Set(grid, "m_Indicator", UiRect("Chosen", grid.transform));
			SceneKit.Set(paints, "materialGrid", grid);
			var spawner = SceneKit.Create<SelectionIndicatorsSpawner>("Indicators", t);
			SceneKit.Set(spawner, "m_SelectionIndicatorTemplate", UiWidget<Image>("Indicator", spawner.transform).gameObject.AddComponent<SelectionIndicator>());
			SceneKit.Set(paints, "m_SelectionIndicatorsSpawner", spawner);
			var sockets = UiPanel<SocketList>("SocketList", t);
			sockets.localization = GameData.Localization;
			Shows(paints, sockets);
			for (int i = 1; i <= 3; i++)
			{
				var row = UiButton("Socket " + i, sockets.transform).gameObject.AddComponent<SocketRow>();
				UiLabel("Name", row.transform);
				row.tween_onHilighted = ShowTween(UiWidget<Image>("Chosen", row.transform).gameObject);
			}
			SceneKit.Set(paints, "socketList", sockets);
			Smart(UiButton("PaintsBack", t, "back"), paints, GoBack());
			return paints;
		}

		static ChooseItemPanel Chooser(Panel owner, string name)
		{
			var chooser = UiPanel<ChooseItemPanel>(name + "Chooser", owner.transform);
			Shows(owner, chooser);
			Binding(UiButton(name + "Previous", chooser.transform, "previous"), chooser, chooser, "Previous");
			Binding(UiButton(name + "Next", chooser.transform, "next"), chooser, chooser, "Next");
			return chooser;
		}

		/// <summary>The suspension panel: a slider the pad's HorizontalSlider axis moves, with buttons choosing what it sets.</summary>
		static SuspensionPanel Suspension(Transform parent)
		{
			var suspension = UiPanel<SuspensionPanel>("SuspensionPanel", parent);
			Transform t = suspension.transform;
			// One indicator per wheel (FL, FR, RL, RR), shown over the axle being set.
			var indicators = new SelectionIndicator[4];
			for (int i = 0; i < indicators.Length; i++)
				indicators[i] = UiWidget<Image>("WheelIndicator " + (i + 1), t).gameObject.AddComponent<SelectionIndicator>();
			SceneKit.Set(suspension, "m_SelectionIndicators", indicators);
			SceneKit.Set(suspension, "m_Slider", UiWidget<SimpleSlider>("SuspensionSlider", t));
			suspension.horizontalInput = RewiredConsts.Action.HorizontalSlider;
			suspension.toggleSide = RewiredConsts.Action.UISwitch;
			suspension.reset = RewiredConsts.Action.UIReset;
			Binding(UiButton("Camber", t, "camber"), suspension, suspension, "ToggleCamber");
			Binding(UiButton("Height", t, "height"), suspension, suspension, "ToggleSuspensionHeight");
			Binding(UiButton("WheelSize", t, "wheel size"), suspension, suspension, "ToggleWheelsDiameter");
			Binding(UiButton("Axis", t, "axis"), suspension, suspension, "ToggleAxis");
			Smart(UiButton("SuspensionBack", t, "back"), suspension, GoBack());
			return suspension;
		}

		/// <summary>The camera flow: the main camera's dolly glides to the menu viewpoint or the garage's (SceneCameras), with
		/// the flash of a switch.</summary>
		static void Cameras(Transform canvas)
		{
			var flow = SceneKit.Create<CameraFlowSystem.CameraFlowController>("Main Camera", canvas);
			flow.gameObject.tag = "MainCamera";
			var own = flow.GetComponent<CameraFlowSystem.CameraDolly>();
			own.dumnyCamera = false;
			own.cameraDollProperties.transform = own.transform;
			flow.gameObject.AddComponent<Camera>();
			// The flash a camera switch lights (CameraFlash fades it).
			SceneKit.Create<Light>("Flash Light", flow.transform).gameObject.AddComponent<CameraFlash>();
			var cameras = SceneKit.Create<CameraFlowSystem.Functionality.SceneCameras>("Scene Cameras", canvas);
			cameras.startCamerasRoot = SceneKit.Create("Start Cameras", cameras.transform).transform;
			Transform car = SceneKit.Create("Car Target", cameras.transform).transform;
			flow.startCameraDolly = Dolly("Menu View", cameras.startCamerasRoot, new Vector3(0f, 2f, -8f), car);
			cameras.garageCamera = Dolly("Garage View", cameras.transform, new Vector3(4f, 1.5f, -4f), car);
		}

		static CameraFlowSystem.CameraDolly Dolly(string name, Transform parent, Vector3 position, Transform target)
		{
			var dolly = SceneKit.Create<CameraFlowSystem.CameraDolly>(name, parent);
			dolly.transform.position = position;
			dolly.targetLink = target;
			// The editor links a viewpoint's properties to its own transform (CameraDolly.Update outside play).
			dolly.cameraDollProperties.transform = dolly.transform;
			return dolly;
		}

		/// <summary>The performance panel: tabs for the engine (chooser and buy panel), gear ratios, differential and steering.</summary>
		static PerformacePanel Performance(Transform parent)
		{
			var performance = UiPanel<PerformacePanel>("PerformancePanel", parent);
			Transform t = performance.transform;
			var engine = UiPanel<Panel>("EnginePanel", t);
			var chooser = UiPanel<ChooseItemPanel>("EngineChooser", engine.transform);
			Shows(engine, chooser);
			Binding(UiButton("EnginePrevious", chooser.transform, "previous"), chooser, chooser, "Previous");
			Binding(UiButton("EngineNext", chooser.transform, "next"), chooser, chooser, "Next");
			var buy = UiPanel<BuyItemPanel>("BuyEngine", engine.transform);
			SceneKit.Set(buy, "m_Price", UiText("Price", buy.transform));
			SceneKit.Set(buy, "m_Owned", UiText("Owned", buy.transform, "owned").gameObject);
			SceneKit.Set(buy, "m_TooExpensive", UiText("TooExpensive", buy.transform, "too expensive").gameObject);
			SceneKit.Set(buy, "m_BuyButton", Binding(UiButton("Buy", buy.transform, "buy"), buy, buy, "Buy").extButton.gameObject);
			SceneKit.Set(performance, "m_CarSpecPanel", engine);
			SceneKit.Set(performance, "m_CarSpecChooser", chooser);
			SceneKit.Set(performance, "m_CarSpecBuyItemPanel", buy);
			var gears = UiPanel<Panel>("GearsPanel", t);
			// Without a pad, a click on a gear's slider picks the gear to set (its ExtButton).
			for (int i = 0; i < 6; i++)
				UiWidget<SimpleSlider>("Gear " + (i + 1), gears.transform).gameObject.AddComponent<ExtButton>();
			SceneKit.Set(performance, "m_GearBoxParent", gears.transform);
			SceneKit.Set(performance, "m_GearRatiosPanel", gears);
			var diff = UiPanel<Panel>("DifferentialPanel", t);
			SceneKit.Set(performance, "m_DifferentialSlider", UiWidget<SimpleSlider>("Differential", diff.transform));
			SceneKit.Set(performance, "m_DifferentialRatioPanel", diff);
			var steer = UiPanel<Panel>("SteeringPanel", t);
			SceneKit.Set(performance, "m_SteeringRangeSlider", UiWidget<SimpleSlider>("SteeringLock", steer.transform));
			SceneKit.Set(performance, "m_SteeringRangePanel", steer);
			Spec(performance.carSpecComponents, t);
			var tabs = UiToolbar("PerformanceTabs", t, RewiredConsts.Action.UIToggleLeft, RewiredConsts.Action.UIToggleRight);
			Closes(performance, engine, gears, diff, steer);
			Tab(UiToolbarButton("Engine", tabs, "engine"), performance, engine);
			Tab(UiToolbarButton("Gears", tabs, "gears"), performance, gears);
			Tab(UiToolbarButton("Differential", tabs, "differential"), performance, diff);
			Tab(UiToolbarButton("Steering", tabs, "steering"), performance, steer);
			Smart(UiButton("PerformanceBack", t, "back"), performance, GoBack());
			return performance;
		}

		/// <summary>The car's name and spec read-outs a CarSpecComponents fills (garage and performance panels).</summary>
		static void Spec(CarSpecComponents spec, Transform parent)
		{
			spec.localization = GameData.Localization;
			spec.label = UiLabel("CarName", parent);
			spec.maxPower_KW = UiWidget<FloatText>("kW", parent);
			spec.maxPower_HP = UiWidget<FloatText>("HP", parent);
			spec.maxTorque_Nm = UiWidget<FloatText>("Nm", parent);
			spec.revLimiter_Rmp = UiWidget<FloatText>("rpm", parent);
			spec.mass_kg = UiWidget<FloatText>("kg", parent);
		}

		/// <summary>The player the menu is handed to (the garage's UISwitch hands it to another player).</summary>
		static Player Driver()
		{
			var gui = Object.FindObjectOfType<MainMenuGUIRoot>();
			return gui != null && gui.player != null ? gui.player : GameplayController.players.FirstOrDefault(p => p.playerId == 0);
		}

		/// <summary>
		/// `garage part next|previous` (the game has no parts panel: the car's own part slot), `garage car` (the car's
		/// choices), both for the player the menu is handed to, and `garage camera` (where the main camera is).
		/// False when the words are not this command.
		/// </summary>
		public static bool Run(string[] words, TextWriter output)
		{
			if (words[0] != "garage")
				return false;
			Player player = Driver();
			if (player == null || player.carCustomizationInstance == null)
			{
				output.WriteLine("no garage car");
				return true;
			}
			CarCustomization car = player.carCustomizationInstance;
			string what = words.Length > 1 ? words[1] : "car";
			SelectionTravel travel = words.Length > 2 && words[2] == "previous" ? SelectionTravel.Previous : SelectionTravel.Next;
			switch (what)
			{
				case "part": car.monoItem.selectionControllers_monoItem[0].Select(travel); break;
				case "car": break;
				case "camera":
					output.WriteLine("camera: " + Camera.main.transform.position.ToString("F2"));
					return true;
				default: output.WriteLine("unknown garage command: " + what); return true;
			}
			EngineHost.Step(Commands.SettleFrames);
			Show(player, output);
			return true;
		}

		/// <summary>The garage car's choices, as `garage car` prints them.</summary>
		public static void Show(Player player, TextWriter output)
		{
			CarCustomization car = player.carCustomizationInstance;
			var details = car.GetComponent<PerformaceDetailsController>();
			var suspension = car.GetComponentInChildren<SuspensionController>(true);
			var c = CultureInfo.InvariantCulture;
			CarPerformanceItem engine = car.performanceSelectionController.currentTemplateItem;
			var paints = car.GetComponentsInChildren<MonoItem>().Where(m => m != car.monoItem).SelectMany(m => m.selectionControllers_materialItem).ToList();
			output.WriteLine("car: preset " + player.currentPreset
				+ ", part " + car.monoItem.selectionControllers_monoItem[0].currentTemplateItem.itemCore.itemName.termName
				+ string.Concat(paints.Where(p => p.alias == "paint").Select(p => ", paint " + p.currentTemplateItem.itemCore.itemName.termName))
				+ ", engine " + engine.itemCore.itemName.termName + " (" + CarSpecComponents.GetHP(engine).ToString("0", c) + " HP)"
				+ string.Concat(paints.Where(p => p.alias != "paint").Select(p => ", " + p.alias + " " + p.currentTemplateItem.itemCore.itemName.termName)));
			output.WriteLine("car: camber " + Pair(suspension, a => a.uniformCamber) + ", height " + Pair(suspension, a => a.uniformSuspensionHeight)
				+ ", wheels " + Pair(suspension, a => a.uniformDiameter) + ", gears " + string.Join(" ", details.modifiedRatios.Select(r => r.ToString("0.00", c)))
				+ ", diff " + details.modifiedDifferentialRatio.ToString("0.00", c) + ", steer " + details.steeringAngle.ToString("0", c) + ", cash " + player.cash.value);
		}
	
		/// <summary>A suspension setting as front/rear.</summary>
		static string Pair(SuspensionController suspension, System.Func<AxisSuspensionSettings, float> value)
		{
			return value(suspension.frontAxis).ToString("0.00", CultureInfo.InvariantCulture) + "/" + value(suspension.rearAxis).ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
