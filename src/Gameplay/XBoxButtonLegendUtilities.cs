using UnityEngine;

namespace Gameplay
{
	public static class XBoxButtonLegendUtilities
	{
		/// <summary>
		/// Display names for button functions, indexed by function number; order must match that
		/// enum.
		/// </summary>
		public static string[] XBoxButtonFunctionLegendTerms = new string[]
		{
			"NOT USED",
			"STEERING",
			"CAMERA TUMBLE",
			"HANDBRAKE",
			"TIME SHIFT",
			"CLUTCH",
			"SHIFT UP",
			"SHIFT DOWN",
			"PAUSE",
			"GAS",
			"BRAKE"
		};

		/// <summary>
		/// Legend slots, used as indices into XBoxButtonFunctionLegendTerms: each value selects the
		/// term at the same position.
		/// </summary>
		public enum Functions
		{
			None,
			Steering,
			CameraTumble,
			Handbrake,
			TimeShift,
			Clutch,
			ShiftUp,
			ShiftDown,
			Pause,
			Gas,
			Brake
		}


		public static bool IsBumper(this XBoxButtonLegend value)
		{
			return value == XBoxButtonLegend.LeftBumper || value == XBoxButtonLegend.RightBumper;
		}
		public static bool IsTrigger(this XBoxButtonLegend value)
		{
			return value == XBoxButtonLegend.LeftTrigger || value == XBoxButtonLegend.RightTrigger;
		}
	}
}
