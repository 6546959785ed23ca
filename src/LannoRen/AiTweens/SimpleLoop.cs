/*
 * Produces looping offsets driven by real time since startup, independent of tween progress.
 * WaveFunction evaluates a sine wave from an amplitude, a length and a phase. SimpleLoop uses one
 * wave each for translation, rotation and scale, and BasicTween folds the results into its
 * offsets.
 */
using UnityEngine;
using System;

namespace LannoRen.AiTweens
{
	/// <summary>
	/// Applies effect on UIOrigin script.
	/// Its a loop for a reason, normaly you should you add progress, afn you don't have to mark it as loop.
	/// </summary>
	[Serializable]
	public class WaveFunction
	{
		[PropertyLabel("ψ")] public float quadrant=0;
		[PropertyLabel("A")]public float amplitude;
		[PropertyLabel("λ")] public float length=1;
		public WaveFunction(float amplitude, float length=1, float quadrant=0)
		{
			this.amplitude=amplitude;
			this.length=length;
			this.quadrant=quadrant;
		}
		public float OrginValue(float time)
		{
			// The phase here is quadrant times π, while the other two methods use quadrant times
			// π/2.
			return amplitude*Mathf.Sin(Mathf.PI*time/length+quadrant*Mathf.PI);
		}
		public float TravelValue(float time, float quadrantShift=0)
		{
			if(length==0)
				return 0;
			// Averaging with amplitude shifts the sine into the range 0 to amplitude; for example,
			// amplitude 1, time 0 and quadrant 0 give 0.5. A quadrantShift of 1 adds a quarter
			// period, which turns the sine into a cosine.
			return (amplitude+amplitude*Mathf.Sin(Mathf.PI*time/length+(quadrant+quadrantShift)*Mathf.PI/2))/2;
		}
		public float AmpValue(float time)
		{
			if(length==0)
				return 0;
			return amplitude*Mathf.Sin(Mathf.PI*time/length+quadrant*Mathf.PI/2);
		}
	}
	[Serializable]
	public class SimpleLoop
	{
		
		#region Translate

		[PropertyLabel("cos x")] public bool cosX;
		
		/// <summary>
		/// The default waves have zero amplitude and zero length, so TravelValue and AmpValue
		/// return 0 and nothing loops until the waves are configured.
		/// </summary>
		public WaveFunction translate_waveFunction=new WaveFunction(0,0,0);
		[PropertyLabel("from")]public Vector3 translate_from=Vector3.zero;
		[PropertyLabel("to")] public Vector3 translate_to=Vector3.zero;
		public Vector3 translate
		{
			get{
				if(cosX)
				{
					// With cosX set, x and y move a quarter period apart, so the point loops
					// around the box spanned by from and to instead of sliding along its diagonal;
					// z follows y.
					float y=(translate_waveFunction.TravelValue(Time.realtimeSinceStartup, 0));
					float x=(translate_waveFunction.TravelValue(Time.realtimeSinceStartup, 1));
					return new Vector3(translate_from.x*(1-x)+translate_to.x*x, translate_from.y*(1-y)+translate_to.y*y, translate_from.z*(1-y)+translate_to.z*y);
				}
				float a=(translate_waveFunction.TravelValue(Time.realtimeSinceStartup, 0));
				return translate_from*(1-a)+translate_to*a;
			}
		}
		#endregion
		#region Rotation	
		[PropertyLabel("ω")]
		public float rotation_progression;
		[PropertyLabel("ω global start")]
		public bool global_progression;
		public WaveFunction rotation_waveFunction=new WaveFunction(0,0,0);
		public float rotation
		{
			get{
				// A steady spin of rotation_progression per second of real time is added on top of
				// the wave.
				return rotation_waveFunction.AmpValue(Time.realtimeSinceStartup)+Time.realtimeSinceStartup*rotation_progression;
			}
		}
		#endregion
		#region Scale
		public WaveFunction scale_waveFunction=new WaveFunction(0,0,0);
		public float scale
		{
			get	{
				return scale_waveFunction.AmpValue(Time.realtimeSinceStartup);
			}
		}
		#endregion
	}
}
