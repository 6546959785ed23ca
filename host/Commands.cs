// The typed commands of the host: frames, press, axis, click, pick, key, mouse, connect, disconnect, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DriftHost
{
	public class Commands
	{
		/// <summary>Frames run after a click, a press or a key: the menus' transitions take 0.1 s to 0.3 s.</summary>
		public const int SettleFrames = 20;

		// The hardware of the joysticks `connect` plugs in (Rewired tells a device's templates by its hardware GUID).
		static readonly Guid padHardware = new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115");
		static readonly Guid wheelHardware = new Guid("c2b4d7b0-2c44-4ab1-9a5e-3f1f6e2e7a10");

		readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>Runs one command line; false when the host should quit (quit, or the game asked to).</summary>
		public bool Run(string line)
		{
			var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			try
			{
				return Run(words);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
			{
				output.WriteLine("cannot run '" + line.Trim() + "': " + e.Message);
				return true;
			}
		}

		bool Run(string[] words)
		{
			switch (words[0])
			{
				case "frames":
					EngineHost.Step(int.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "press":
					Press(words[1], words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 0);
					break;
				case "axis":
					Rewired.RewiredHost.SetAxis(words.Length > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 0, words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
					break;
				case "click":
					Click(string.Join(" ", words.Skip(1)));
					break;
				case "pick":
					Pick(words[1], string.Join(" ", words.Skip(2)));
					break;
				case "key":
					Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "mouse":
					Mouse(words);
					break;
				case "connect":
					Connect(words.Length > 1 ? words[1] : "pad");
					break;
				case "disconnect":
					Rewired.RewiredHost.DisconnectJoystick(int.Parse(words[1], CultureInfo.InvariantCulture));
					EngineHost.Step(SettleFrames);
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					if (!BootScenes.Run(words, output))
						output.WriteLine("unknown command: " + words[0]);
					break;
			}
			return !EngineHost.quitRequested;
		}

		/// <summary>Holds a Rewired action (name or id) for one frame, then lets the menus settle.</summary>
		void Press(string action, int player)
		{
			int id;
			if (!int.TryParse(action, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
				id = Rewired.RewiredHost.GetActionId(action);
			Rewired.RewiredHost.SetButton(player, id, true);
			EngineHost.Step(1);
			Rewired.RewiredHost.SetButton(player, id, false);
			EngineHost.Step(SettleFrames);
		}

		void Key(KeyCode key)
		{
			EngineHost.SetKey(key, true);
			EngineHost.Step(1);
			EngineHost.SetKey(key, false);
			EngineHost.Step(SettleFrames);
		}

		/// <summary>`mouse down|up BUTTON` holds or releases a mouse button (0 left, 1 right, 2 middle); `mouse move DX DY`
		/// moves the mouse by that much each frame (the Mouse X and Mouse Y axes) until the next `mouse move`.</summary>
		void Mouse(string[] words)
		{
			if (words[1] == "move")
			{
				EngineHost.SetAxis("Mouse X", float.Parse(words[2], CultureInfo.InvariantCulture));
				EngineHost.SetAxis("Mouse Y", float.Parse(words[3], CultureInfo.InvariantCulture));
			}
			else if (words[1] == "down" || words[1] == "up")
				EngineHost.SetMouseButton(int.Parse(words[2], CultureInfo.InvariantCulture), words[1] == "down");
			else
				output.WriteLine("unknown mouse command: " + words[1]);
		}

		/// <summary>A pad, a wheel or a joystick Rewired does not know; its id is printed.</summary>
		void Connect(string kind)
		{
			Rewired.Joystick joystick;
			if (kind == "wheel")
			{
				joystick = Rewired.RewiredHost.ConnectJoystick("Racing Wheel", wheelHardware, true, Rewired.RewiredHost.RacingWheelTemplate);
				// The Logitech SDK sees the same wheel (its first slot) for force feedback.
				LogitechGSDK.SetConnected(0, true, true);
			}
			else if (kind == "unknown")
				joystick = Rewired.RewiredHost.ConnectJoystick("Unknown Joystick", Guid.Empty, false);
			else
				joystick = Rewired.RewiredHost.ConnectJoystick("Gamepad", padHardware, true, Rewired.RewiredHost.DualAnalogGamepadTemplate);
			output.WriteLine("joystick " + joystick.id + ": " + joystick.name);
			EngineHost.Step(SettleFrames);
		}

		/// <summary>Chooses an option of an active dropdown, as a click on that option in its opened list does.</summary>
		void Pick(string name, string option)
		{
			var dropdown = Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.name == name && d.IsActive() && d.IsInteractable());
			int index = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == option);
			if (index < 0)
			{
				output.WriteLine("no active dropdown named " + name + " with the option " + option);
				return;
			}
			dropdown.value = index;
			EngineHost.Step(SettleFrames);
		}

		void Click(string name)
		{
			var target = Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.name == name && s.IsActive() && s.IsInteractable());
			if (target == null)
			{
				output.WriteLine("no active button named " + name);
				return;
			}
			EngineHost.Click(target.gameObject);
			EngineHost.Step(SettleFrames);
		}

		/// <summary>
		/// The active scene, then every active object's panels and texts in hierarchy order: a panel line per
		/// LannoRen.Layout.Panel active in hierarchy, indented under its parent panels, and the texts (and the values
		/// of sliders and star bars) under the panel that holds them.
		/// </summary>
		void Show()
		{
			output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
			BootScenes.Show(output);
			RaceStatus.Show(output);
			LevelScenes.Show(output);
			foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				Show(root, 0);
		}

		void Show(Transform transform, int depth)
		{
			var indent = new string(' ', 2 * depth);
			if (transform.GetComponent<Panel>() != null)
			{
				output.WriteLine(indent + "panel " + transform.name);
				depth++;
				indent += "  ";
			}
			var text = transform.GetComponent<Text>();
			if (text != null && text.enabled)
			{
				// A button's label says when the button is selected (where the pad's submit goes).
				var button = transform.parent != null ? transform.parent.GetComponent<ExtButton>() : null;
				bool selected = button != null && button.name == transform.name && button.IsToggled;
				output.WriteLine(indent + "text " + transform.name + ": " + text.text + (selected ? "  (selected)" : ""));
			}
			var slider = transform.GetComponent<SimpleSlider>();
			if (slider != null && slider.floatText == null)
				output.WriteLine(indent + "slider " + transform.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
			// A picture the game set at run time (an avatar downloaded or read from Steam).
			var picture = transform.GetComponent<Image>();
			if (picture != null && picture.overrideSprite != null)
				output.WriteLine(indent + "picture " + transform.name + ": " + picture.overrideSprite.rect.width + "x" + picture.overrideSprite.rect.height);
			var stars = transform.GetComponent<StarBar>();
			if (stars != null)
				output.WriteLine(indent + "stars " + transform.name + ": " + (stars.ratio * 3f).ToString("0.#", CultureInfo.InvariantCulture) + "/3");
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
					Show(child, depth);
			}
		}
	}
}
