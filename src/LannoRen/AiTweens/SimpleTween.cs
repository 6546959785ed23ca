/*
 * Stores the end values of a tween for alpha, rotation, scale and offset. GetAlpha and GetOffset
 * turn a progress value into an alpha and a positional offset, and each has a flag that runs it
 * backwards.
 */
using UnityEngine;
using System;

namespace LannoRen.AiTweens
{
	[Serializable]
	public class SimpleTween
	{
		#region Floating
		public float floating_y;
		public float floating_y_phase;
		public float floating_x;
		public float floating_x_phase;
		#endregion

		#region Alpha 			Visiblity

		[Range(0,1)]
		public float minAlpha;
		[Range(0,1)]
		public float minAdditiveAlpha;
		[Range(0,1)]
		public float maxAdditiveAlpha;
		public bool revertedAlpha;
		#region Rotation
		public float minRotation;
		public float maxRotation;
		#endregion
		#endregion

		#region Rotation  		Turning
		public float lerpRotation=-1;
		#endregion

		#region Translation 	Relocation
		public float lerpTranslation=-1;
		#endregion

		#region Scale 			Scaling
		public float lerpScale=-1;
		#endregion
		

		#region Alpha 	Visibility
		public bool recursionAlpha=true;
		[Range(0,1)]
		public float maxAlpha=1;
		#endregion

		public bool revertedOffset=true;
		public Vector2 offset=Vector3.zero;
		public float minScale=1;
		public float maxScale=1;

		public float GetAlpha(float time)
		{
			// revertedAlpha swaps the ends, so progress 0 yields maxAlpha. Mathf.Lerp clamps
			// progress to the range 0 to 1.
			if(revertedAlpha)
				return Mathf.Lerp(minAlpha,maxAlpha,1-time);
			return Mathf.Lerp(minAlpha,maxAlpha,time);
		}
		public Vector2 GetOffset(Vector2 orginPosition, float time)
		{
			// With revertedOffset on, which is the default, the full offset applies at progress 0
			// and shrinks to none at 1; for example, offset (10,0) at progress 0.25 gives (7.5,0).
			time=revertedOffset?1-time:time;
			return orginPosition+offset*time;
		}
	}
}
