/*
 * Turns one progress value into position, rotation, scale and alpha offsets. It combines the fixed
 * ranges of a SimpleTween with the time-driven SimpleLoop motion. uniformValue must be set from
 * outside before these getters are read. UIOrgin adds positions and rotations across tweens and
 * multiplies scales and alphas.
 */
using UnityEngine;
namespace LannoRen.AiTweens
{
	[System.Serializable]
	public class BasicTween
	{
		[System.NonSerialized]
		public float uniformValue;
		
		public SimpleLoop simpleLoop=new SimpleLoop();
		public SimpleTween simpleTween=new SimpleTween();

		
		public Vector3 offseted_position
		{
			get{
				// The Vector3 loop translation is narrowed to a Vector2 here, so its z component
				// is dropped.
				Vector2 loopTranslate=simpleLoop.translate;
				return 
				simpleTween.GetOffset(Vector2.zero, uniformValue)
				+loopTranslate*uniformValue;
				
			}
		}
		public float offseted_rotation
		{
			get{
				return
				Mathf.Lerp(simpleTween.minRotation, simpleTween.maxRotation, uniformValue)
				+simpleLoop.rotation%360*(simpleLoop.global_progression ? 1:uniformValue);
			}
		}
		public float offseted_scale
		{
			get{
				return simpleTween.minScale*(1-uniformValue)+(simpleTween.maxScale+simpleLoop.scale)*uniformValue;
			}
		}
		float total_alpha
		{
			get{
				return simpleTween.GetAlpha(uniformValue);
			}
		}

		/// <summary>
		/// Only one of these two getters passes the tween alpha through, and the other returns 1.
		/// UIOrgin sends the first product to the CanvasGroup and the second to the CanvasRenderer.
		/// </summary>
		public float offseted_recursion_alpha
		{
			get{
				if(simpleTween.recursionAlpha){
					return total_alpha;
				}
				return 1;
			}
		}
		public float offseted_norecursion_alpha
		{
			get{
				if(!simpleTween.recursionAlpha){
					return total_alpha;
				}
				return 1;
			}
		}

	}
}
