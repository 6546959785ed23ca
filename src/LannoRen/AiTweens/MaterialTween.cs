/*
 * Maps the progress value through an animation curve, flipping the input when revered is set. The
 * result drives a shader float named by propertyName, which UIOrgin multiplies across tweens.
 */
using UnityEngine;

namespace LannoRen.AiTweens
{
	/// <summary>
	/// Applies effect on UIOrigin script.
	/// </summary>
	[System.Serializable]
	public class MaterialTween
	{
		public bool use;
		public bool revered;

		[System.NonSerialized]
		public float uniformValue;
		public string propertyName="_TweenInput_01";

		public AnimationCurve animationCurve=AnimationCurve.EaseInOut(0,0,1,1);

		public float evaluatedValue
		{
			get{
				if(revered)
					return animationCurve.Evaluate(1-uniformValue);
				return animationCurve.Evaluate(uniformValue);
			}
		}
	}
}
