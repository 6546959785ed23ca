/*
 * Describes a timeline made of a pre-pause, an animation and a post-pause, and maps a time on it
 * to a value. The time becomes a 0–1 position within the animation segment, is looked up on
 * timingCurve, raised to power with its sign kept, and optionally passed through flickering. A
 * table of 33 samples, running from time 0 through the animation segment, lets callers find when
 * the curve reaches a given value; TimeEvaluation uses it when play changes direction.
 */
using UnityEngine;
using System;

namespace LannoRen.AiTweens
{
    [Serializable]
    public class Timing
    {

        public enum TimingState
        {
            Begining,
            PrePause,
            Animation,
            PostPause,
            End
        }

        public struct Sample
        {
            public float time;
            public float value;
        }

        /// <summary>
        /// 33 samples give 32 equal intervals across the animation segment.
        /// </summary>
        public const int number_of_samples = 33;
        Sample[] m_samples = null;

        public Sample[] samples
        {
            get
            {
                // Outside play mode the table is rebuilt on every read, so editor changes show at
                // once; in play mode it is built once and later changes to durations or the curve
                // are not reflected.
                if (m_samples == null || !Application.isPlaying)
                { 
                    m_samples = new Sample[number_of_samples];

                    // The first sample sits at time 0, inside the pre-pause, where the value
                    // equals the curve start.
                    m_samples[0] = new Sample
                    {
                        time = 0,
                        value = valueOverTime(0)
                    };

                    // The last sample is at the end of the animation; the post-pause is not
                    // sampled because its value stays at the curve end.
                    m_samples[number_of_samples - 1] = new Sample
                    {
                        time = duration_animation + duration_prePause,
                        value = valueOverTime(duration_animation + duration_prePause)
                    };

                    for (int i = 1; i < number_of_samples - 1; i++)
                    {
                        // Example: prePause 1, animation 1, i = 16 gives t = 1 + 16/32 = 1.5, the
                        // middle of the animation.
                        float t = duration_prePause + duration_animation * i / (number_of_samples - 1);
                        float v = valueOverTime(t);
                        m_samples[i] = new Sample
                        {
                            time = t,
                            value = v
                        };
                    }
                }
                return m_samples;
            }
        }

        public Sample FindClosestSample(bool searchFirst, float value)
        {
            float minDiff = float.MaxValue;
            float diff;
            int closestIndex = 0;
            Sample[] samples = this.samples;

            // Because the comparison is strict, ties keep the sample found first: the earliest
            // when searchFirst is true, the latest otherwise.
            if (searchFirst)
            {
                for (int i = 0; i < samples.Length; i++)
                {
                    diff = Mathf.Abs(value - samples[i].value);
                    if (minDiff > diff)
                    {
                        minDiff = diff;
                        closestIndex = i;
                    }
                }
            }
            else
            {
                for (int i = samples.Length - 1; i >= 0; i--)
                {
                    diff = Mathf.Abs(value - samples[i].value);
                    if (minDiff > diff)
                    {
                        minDiff = diff;
                        closestIndex = i;
                    }
                }
            }
            Sample s = samples[closestIndex];
            return s;
        }

        public float power = 1;

        public float duration_prePause = 1;
        public float duration_animation = 1;
        public float duration_postPause = 1;

        public AnimationCurve timingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public float startValue;
        public float endValue;

        public CurveType curveType = CurveType.zeroOne;
        public bool flickering = false;
        public Flickering flickeringSettings;

        public float keyframe_start
        {
            get
            {
                return 0;
            }
        }

        public float keyframe_startAnimation
        {
            get
            {
                return duration_prePause;
            }
        }

        public float keyframe_endAnimation
        {
            get
            {
                return duration_prePause + duration_animation;
            }
        }

        public float keyframe_end
        {
            get
            {
                return duration_prePause + duration_animation + duration_postPause;
            }
        }

        public float totalDuration
        {
            get
            {
                return duration_prePause + duration_animation + duration_postPause;
            }
        }

        public TimingState timingStateOverTime(float time)
        {
            // Only exactly 0 counts as Begining; times at or past the total duration are End.
            if (time == 0)
            {
                return TimingState.Begining;
            }
            else if (time < duration_prePause)
            {
                return TimingState.PrePause;
            }
            else if (time < (duration_prePause + duration_animation))
            {
                return TimingState.Animation;
            }
            else if (time < totalDuration)
            {
                return TimingState.PostPause;
            }
            return TimingState.End;
        }

        public float valueOverTime(float time, bool skipFlickering = false)
        {
            float evalTime = 0;
            switch (timingStateOverTime(time))
            {
                case TimingState.Begining:
                    evalTime = 0;
                    break;
                case TimingState.PrePause:
                    evalTime = 0;
                    break;
                case TimingState.Animation:
                    // Example: prePause 1, animation 2, time 2 gives evalTime (2 − 1) / 2 = 0.5.
                    if (duration_animation > 0)
                        evalTime = (time - duration_prePause) / duration_animation;
                    break;
                case TimingState.PostPause:
                    evalTime = 1;
                    break;
                case TimingState.End:
                    evalTime = 1;
                    break;
            }
            // Flickering applies only strictly between 0 and 1, so the ends of the segment land
            // exactly on the curve's end values.
            if (evalTime != 0 && evalTime != 1)
            {
                if (flickering && !skipFlickering)
                {
                    return flickeringSettings.Evaluate(evalTime, EvaluateTimeCurve(evalTime));
                }
                return EvaluateTimeCurve(evalTime);
            }
            return EvaluateTimeCurve(evalTime);

        }

        float EvaluateTimeCurve(float time)
        {
            float value = timingCurve.Evaluate(time);
            // The sign is kept so that negative curve values stay negative: −0.5 with power 2
            // gives −0.25, not 0.25.
            float sign = Mathf.Sign(value);
            value = Mathf.Abs(value);
            return sign * Mathf.Pow(value, power);
        }

        public Func<float, float> GetEvaluateFunction(bool skipFlickering)
        {
            // The closure captures this instance, so later changes to its fields affect what the
            // returned function yields.
            return delegate (float x)
            {
                return valueOverTime(x, skipFlickering);
            };

        }
    }

}
