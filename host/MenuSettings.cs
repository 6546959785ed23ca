// The settings panel: a tab toolbar switching its sub-panels (steering with the pad, wheel and keyboard legends,
// gameplay, camera, graphics, language), each an option list whose buttons call the sub-panel's bindings.
using AILocalization;
using Gameplay;
using LannoRen.Functionality.HUD;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;
using Action = RewiredConsts.Action;
using static DriftHost.MenuKit;

namespace DriftHost
{
	public static class MenuSettings
	{
		static readonly string[] keyboardKeys = { "arrows", "space", "shift", "ctrl", "esc" };

		// What the keys do in each of the six keyboard layouts of the input manager.
		static readonly string[][] keyboardControls =
		{
			new[] { "steering", "handbrake", "shift up", "shift down", "pause" },
			new[] { "steering", "handbrake", "clutch", "time shift", "pause" },
			new[] { "steering", "clutch", "shift up", "shift down", "pause" },
			new[] { "steering", "handbrake", "shift down", "shift up", "pause" },
			new[] { "steering", "time shift", "shift up", "shift down", "pause" },
			new[] { "steering", "handbrake", "camera tumble", "time shift", "pause" }
		};

		public static SettingsPanel Build(Transform canvas)
		{
			var settings = UiPanel<SettingsPanel>("Settings", canvas);
			var t = settings.transform;
			var tabs = UiToolbar("SettingsTabs", t, Action.UIToggleLeft, Action.UIToggleRight);

			settings.steeringPanel = Steering(settings);
			settings.difficultyPanel = Gameplay(t);
			settings.cameraPanel = Camera(t);
			var graphics = Graphics(t);
			var language = Language(t);
			Closes(settings, settings.steeringPanel, settings.difficultyPanel, settings.cameraPanel, graphics, language);
			Tab(UiToolbarButton("Steering", tabs, "steering"), settings, settings.steeringPanel);
			Tab(UiToolbarButton("Gameplay", tabs, "gameplay"), settings, settings.difficultyPanel);
			Tab(UiToolbarButton("Camera", tabs, "camera"), settings, settings.cameraPanel);
			Tab(UiToolbarButton("Graphics", tabs, "graphics"), settings, graphics);
			Tab(UiToolbarButton("Language", tabs, "language"), settings, language);

			// The tab hints show only to pad and wheel players.
			var padHint = UiText("TabHint", t, "LB / RB").gameObject.AddComponent<ShowHideElement>();
			padHint.useOnlyFunc = true;
			settings.padElements = new[] { padHint };
			Smart(UiButton("Back", t, "back"), settings, GoBack());
			return settings;
		}

		static SteeringPanel Steering(SettingsPanel settings)
		{
			var steering = UiPanel<SteeringPanel>("SteeringSettings", settings.transform);
			steering.localization = steering.controlsLocalization = GameData.Localization;
			var list = Options("SteeringOptions", steering);
			SceneKit.Set(steering, "m_label_layoutOption", Option(list, steering, "Layout", "SwitchLayout", "layout"));
			SceneKit.Set(steering, "m_label_vibrationOptions", Option(list, steering, "Vibration", "SwitchVibration", "vibration"));
			SceneKit.Set(steering, "m_label_switchGearsUpDownOption", Option(list, steering, "SwapGears", "SwitchGears", "swap shift up and down"));
			SceneKit.Set(steering, "m_label_switchHandbrakeClutch", Option(list, steering, "SwapHandbrakeClutch", "SwitchBrakeClutch", "swap handbrake and clutch"));
			SceneKit.Set(steering, "m_label_gearBoxOptions", Option(list, steering, "Gearbox", "SwitchGearbox", "gearbox"));

			var wheel = UiPanel<Panel>("WheelLegend", settings.transform);
			var pad = UiPanel<Panel>("PadLegend", settings.transform);
			steering.wheelLegendsComponents.components = Legends("WheelButton", wheel.transform);
			steering.padLegendsComponents.components = Legends("PadButton", pad.transform);
			settings.onWheelDetectedPanel = wheel;
			settings.onPadDetectedPanel = pad;

			var keyboard = UiPanel<KeyboardPanel>("KeyboardLegend", settings.transform);
			keyboard.layouts = new KeyboardLayout[keyboardControls.Length];
			for (int i = 0; i < keyboardControls.Length; i++)
			{
				var layout = UiPanel<Panel>("KeyboardLayout" + (i + 1), keyboard.transform);
				var lines = new LocalizedText[keyboardKeys.Length];
				for (int j = 0; j < lines.Length; j++)
					lines[j] = UiLabel("Key" + (i + 1) + "_" + (j + 1), layout.transform);
				keyboard.layouts[i] = new KeyboardLayout { panel = layout, texts = lines, keyTerms = keyboardKeys, descriptionTerms = keyboardControls[i] };
			}
			settings.onKeyboardDetectedPanel = keyboard;

			return steering;
		}

		static Text[] Legends(string name, Transform parent)
		{
			var legends = new Text[16];
			for (int i = 0; i < legends.Length; i++)
				legends[i] = UiText(name + (i + 1), parent);
			return legends;
		}

		static GameplaySettingsPanel Gameplay(Transform parent)
		{
			var gameplay = UiPanel<GameplaySettingsPanel>("GameplaySettings", parent);
			gameplay.localization = GameData.Localization;
			var list = Options("GameplayOptions", gameplay);
			SceneKit.Set(gameplay, "m_label_steeringOptions", Option(list, gameplay, "SteeringMode", "SwitchSteeringOptions", "steering"));
			SceneKit.Set(gameplay, "m_label_shiftingOptions", Option(list, gameplay, "Shifting", "SwitchShiftingOptions", "shifting"));
			SceneKit.Set(gameplay, "m_label_speedometerOptions", Option(list, gameplay, "Speedometer", "SwitchSpeedometerOptions", "speedometer", false));
			SceneKit.Set(gameplay, "m_label_wheelAnglesOptions", Option(list, gameplay, "WheelAngle", "SwitchWheelAngleOptions", "wheel angle", false));
			SceneKit.Set(gameplay, "m_SliderMusicVolume", SliderOption(list, gameplay, "Music", "ToggleMusicSettings", "music"));
			SceneKit.Set(gameplay, "m_SliderSoundEffects", SliderOption(list, gameplay, "SoundEffects", "ToggleSoundEffectsSettings", "sound effects"));
			return gameplay;
		}

		static CameraPanel Camera(Transform parent)
		{
			var camera = UiPanel<CameraPanel>("CameraSettings", parent);
			camera.localization = GameData.Localization;
			var list = Options("CameraOptions", camera);
			SceneKit.Set(camera, "m_SliderHeight", SliderOption(list, camera, "Height", "ToggleCamHeight", "height"));
			SceneKit.Set(camera, "m_SliderLookHeight", SliderOption(list, camera, "LookHeight", "ToggleCamLookHeight", "look height"));
			SceneKit.Set(camera, "m_SliderDistance", SliderOption(list, camera, "Distance", "ToggleCamDistance", "distance"));
			SceneKit.Set(camera, "m_label_hoodOptions", Option(list, camera, "HoodView", "ToogleCamHood", "hood view"));
			return camera;
		}

		static GfxPanel Graphics(Transform parent)
		{
			var graphics = UiPanel<GfxPanel>("GraphicsSettings", parent);
			graphics.localization = GameData.Localization;
			var list = Options("GraphicsOptions", graphics);
			SceneKit.Set(graphics, "option_label_Resolution", Option(list, graphics, "Resolution", "SwitchResolutionOptions", "resolution", false));
			SceneKit.Set(graphics, "option_label_Antialiasing", Option(list, graphics, "Antialiasing", "SwitchAntiAliasingOptions", "antialiasing"));
			SceneKit.Set(graphics, "option_label_AmbientOcclusion", Option(list, graphics, "AmbientOcclusion", "SwitchAmbientOcclusionOptions", "ambient occlusion"));
			SceneKit.Set(graphics, "option_label_Bloom", Option(list, graphics, "Bloom", "SwitchBloomOptions", "bloom"));
			SceneKit.Set(graphics, "option_label_Anistropic", Option(list, graphics, "Anisotropic", "SwitchAnistropicTextureOptions", "anisotropic filtering"));
			SceneKit.Set(graphics, "option_label_Shadows", Option(list, graphics, "Shadows", "SwitchShadowsOptions", "shadows"));
			SceneKit.Set(graphics, "option_label_ShadowsResolution", Option(list, graphics, "ShadowsResolution", "SwitchShadowsResolutionOptions", "shadows resolution"));
			SceneKit.Set(graphics, "option_label_VSync", Option(list, graphics, "VSync", "SwitchVSyncOptions", "vsync"));
			SceneKit.Set(graphics, "option_label_Effects", Option(list, graphics, "Effects", "SwitchEffectsOptions", "effects"));
			return graphics;
		}

		static LocalizationPanel Language(Transform parent)
		{
			var language = UiPanel<LocalizationPanel>("LanguageSettings", parent);
			UiLabel("LanguageName", language.transform, "language name");
			Binding(UiButton("Previous", language.transform, "<"), language, language, "Previous");
			Binding(UiButton("Next", language.transform, ">"), language, language, "Next");
			return language;
		}

		/// <summary>The option buttons of a sub-panel: a toolbar the pad steps through with up and down.</summary>
		static Toolbar Options(string name, Panel panel)
		{
			return UiToolbar(name, panel.transform, Action.UIVertical_Up, Action.UIVertical_Down);
		}

		/// <summary>An option button calling a binding of the panel, and the text that shows its value.</summary>
		static Text Option(Toolbar list, Panel panel, string name, string method, string term, bool localized = true)
		{
			Binding(UiToolbarButton(name, list, term), panel, panel, method);
			return localized ? UiLabel(name + "Value", list.transform) : UiText(name + "Value", list.transform);
		}

		static SimpleSlider SliderOption(Toolbar list, Panel panel, string name, string method, string term)
		{
			Binding(UiToolbarButton(name, list, term), panel, panel, method);
			return MenuLobby.Slider(name + "Slider", list.transform);
		}
	}
}
