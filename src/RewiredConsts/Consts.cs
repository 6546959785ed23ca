/*
 * Integer IDs for Rewired: input actions with their category and friendly name, category IDs,
 * controller layout IDs per device type, player IDs, and the axes and buttons of a custom wheel
 * controller. Code passes these numbers to Rewired instead of names, so each one must match the ID
 * defined in the Rewired input manager. Changing a number here without the matching data change
 * makes input read a different action. Partial static classes let the groups be split across
 * several declarations.
 */
namespace RewiredConsts {
	public static partial class Action {
		/// <summary>
		/// UI action IDs are not contiguous (3, 4, 43 to 48, 56, 57, 59, 60 and 62 to 64), so they
		/// cannot be looped over as a range.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UISubmit")]
		public const int UISubmit = 3;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UICancel")]
		public const int UICancel = 4;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIToggleRight")]
		public const int UIToggleRight = 43;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIToggleLeft")]
		public const int UIToggleLeft = 44;
		/// <summary>
		/// Hyphenated friendly names become underscore constants, so UIHorizontal-Left is
		/// UIHorizontal_Left 45; these half-axis actions are separate from the full UIHorizontal 59
		/// and UIVertical 60.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIHorizontal-Left")]
		public const int UIHorizontal_Left = 45;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIHorizontal-Right")]
		public const int UIHorizontal_Right = 46;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIVertical-Up")]
		public const int UIVertical_Up = 47;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIVertical-Down")]
		public const int UIVertical_Down = 48;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIZoomIn")]
		public const int UIZoomIn = 56;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIZoomOut")]
		public const int UIZoomOut = 57;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIHorizontal")]
		public const int UIHorizontal = 59;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIVertical")]
		public const int UIVertical = 60;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="HorizontalSlider")]
		public const int HorizontalSlider = 62;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UISwitch")]
		public const int UISwitch = 63;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="UI",friendlyName="UIReset")]
		public const int UIReset = 64;
		/// <summary>
		/// Vehicle actions start here; their category ID is Category.Vehicle, which is 6.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Time Shift")]
		public const int Time_Shift = 8;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Automatic Gear")]
		public const int Automatic_Gear = 18;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Gear Down")]
		public const int Gear_Down = 19;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Gear Up")]
		public const int Gear_Up = 20;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Throttle")]
		public const int Throttle = 22;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Brake")]
		public const int Brake = 23;
		/// <summary>
		/// The constant keeps the friendly name's spelling HandBreak, while the wheel axis uses
		/// HandBrake.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="HandBreak")]
		public const int HandBreak = 24;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Steer")]
		public const int Steer = 25;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Clutch")]
		public const int Clutch = 65;
		/// <summary>
		/// The camera axes sit in the Vehicle category, not in UI.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="CameraVertical")]
		public const int CameraVertical = 58;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="CameraHorizontal")]
		public const int CameraHorizontal = 61;
		/// <summary>
		/// Friendly names differ from constant names, so match them by ID: Action0 is Shifter1 67,
		/// Action1 is Shifter2 68, and so on up to Action5, which is ShifterReversed 72.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action0")]
		public const int Shifter1 = 67;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action1")]
		public const int Shifter2 = 68;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action2")]
		public const int Shifter3 = 69;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action3")]
		public const int Shifter4 = 70;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action4")]
		public const int Shifter5 = 71;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="Vehicle",friendlyName="Action5")]
		public const int ShifterReversed = 72;
		/// <summary>
		/// Pad system buttons in category GeneralPad 7; Help_Button is 66, apart from 49 to 51.
		/// </summary>
		[Rewired.Dev.ActionIdFieldInfo(categoryName="GeneralPad",friendlyName="Xbox Button")]
		public const int Xbox_Button = 49;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="GeneralPad",friendlyName="Back Button")]
		public const int Back_Button = 50;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="GeneralPad",friendlyName="Start Button")]
		public const int Start_Button = 51;
		[Rewired.Dev.ActionIdFieldInfo(categoryName="GeneralPad",friendlyName="Help Button")]
		public const int Help_Button = 66;
	}
}
namespace RewiredConsts {
	public static partial class Category {
		/// <summary>
		/// Category IDs matching the categoryName strings above: UI 5, Vehicle 6 and GeneralPad 7;
		/// IDs 1 to 4 have no constant.
		/// </summary>
		public const int Default = 0;
		public const int UI = 5;
		public const int Vehicle = 6;
		public const int GeneralPad = 7;
	}
}
namespace RewiredConsts {
	public static partial class Layout {
		public static partial class CustomController {
			/// <summary>
			/// Layout IDs are per controller type, so Custom is 1 here but 3 for joysticks.
			/// </summary>
			public const int Default = 0;
			public const int Custom = 1;
		}
		public static partial class Joystick {
			public const int Default = 0;
			public const int Custom = 3;
		}
		public static partial class Keyboard {
			/// <summary>
			/// Each keyboard layout's ID is one below the number in its name: Layout_2 is 1,
			/// through Layout_6, which is 5.
			/// </summary>
			public const int Default = 0;
			public const int Layout_2 = 1;
			public const int Layout_3 = 2;
			public const int Layout_4 = 3;
			public const int Layout_5 = 4;
			public const int Layout_6 = 5;
		}
		public static partial class Mouse {
			public const int Default = 0;
		}
	}
}
namespace RewiredConsts {
	public static partial class Player {
		/// <summary>
		/// System is a separate player ID far above Player0 to Player3 (0 to 3), so a loop from 0
		/// to 3 never reaches it.
		/// </summary>
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="System")]
		public const int System = 9999999;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player0")]
		public const int Player0 = 0;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player1")]
		public const int Player1 = 1;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player2")]
		public const int Player2 = 2;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player3")]
		public const int Player3 = 3;
	}
}
namespace RewiredConsts {
	public static partial class CustomController {
		public static partial class WheelController {
			/// <summary>
			/// Identity of the custom wheel controller: source 0 and the name WheelController.
			/// </summary>
			public const int sourceId = 0;
			public const string name = "WheelController";
			public static partial class Axis {
				/// <summary>
				/// Axis element IDs run 1 to 5 and button IDs 6 to 19, so no ID is shared between
				/// an axis and a button.
				/// </summary>
				public const int Throttle = 1;
				public const int Brake = 2;
				public const int Clutch = 3;
				/// <summary>
				/// These two are declared out of numeric order: HandBrake is 5 and RotationAngle is
				/// 4.
				/// </summary>
				public const int HandBrake = 5;
				public const int RotationAngle = 4;
			}
			public static partial class Button {
				/// <summary>
				/// Button element IDs are contiguous, from X_Button 6 to RSB 19.
				/// </summary>
				public const int X_Button = 6;
				public const int Y_Button = 7;
				public const int B_Button = 8;
				public const int A_Button = 9;
				public const int DPadDown = 10;
				public const int DPadUp = 11;
				public const int DPadRight = 12;
				public const int DPadLeft = 13;
				public const int MenuButton = 14;
				public const int ViewButton = 15;
				public const int LeftPaddle = 16;
				public const int RightPaddle = 17;
				public const int LSB = 18;
				public const int RSB = 19;
			}
		}
	}
}
