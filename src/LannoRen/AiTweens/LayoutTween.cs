/*
 * Holds a start size and an end size and blends between them by running progress through an
 * animation curve. UIOrgin adds these results into the LayoutElement's preferred size.
 */
using UnityEngine;

namespace LannoRen.AiTweens
{
	/// <summary>
	/// Applies effect on UIOrigin script.
	/// </summary>
	[System.Serializable]
	public class LayoutTween
	{
		public bool use;
		[System.NonSerialized]
		public float uniformValue;

		public Vector2 start=new Vector2(100,100);
		public Vector2 end=new Vector2(100,100);
		public AnimationCurve animationCurve=AnimationCurve.EaseInOut(0,0,1,1);

		public Vector2 evaluatedValue
		{
			get{
				return Vector2.Lerp(start, end, animationCurve.Evaluate(uniformValue));
			}
		}
	}
}
