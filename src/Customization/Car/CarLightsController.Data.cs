using System;
using UnityEngine;

namespace Customization.Car {
	/// <summary>
	/// Each light level goes from 0, off, to 1, full.
	/// </summary>
	[Serializable]
	public class LightsInfo {
		[Range(0, 1)]
		public float reverse;

		[Range(0, 1)]
		public float head;

		[Range(0, 1)]
		public float tail;

		[Range(0, 1)]
		public float brake;

		[Range(0, 1)]
		public float warning;
	}
}
