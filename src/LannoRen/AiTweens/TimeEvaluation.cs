/*
 * Turns a play time into a curve value by choosing a forward or backward Timing, according to the
 * play direction and the reflection setting in timingSettings. With reflection on, backward play
 * reuses the forward curve. With it off, changing direction moves the time to the sample on the
 * other curve whose value is closest, so the output continues from the same level. The
 * ITimeProvider overloads read the provider's time, pass it by ref through the core overload, and
 * write back any time that was moved. The three settings fields are filled on first read through
 * SetPropertyUtility when they are null.
 */
using UnityEngine;

namespace LannoRen.AiTweens
{
    [System.Serializable]
    public class TimeEvaluation
    {
        [SerializeField]
        Timing m_forwardTiming;
        public Timing forwardTiming
        {
            get
            {
                // A null field, for example one left empty by serialization, is passed to
                // SetPropertyUtility.GetClass before it is returned.
                if (m_forwardTiming == null) SetPropertyUtility.GetClass(ref m_forwardTiming);
                return m_forwardTiming;
            }
            set
            {
                SetPropertyUtility.SetClass(ref m_forwardTiming, value);
            }
        }

        [SerializeField]
        Timing m_backwardTiming;
        public Timing backwardTiming
        {
            get
            {
                if (m_backwardTiming == null) SetPropertyUtility.GetClass(ref m_backwardTiming);
                return m_backwardTiming;
            }
            set
            {
                SetPropertyUtility.SetClass(ref m_backwardTiming, value);
            }
        }

        [SerializeField]
        TweenTiming m_timingSettings;
        public TweenTiming timingSettings
        {
            get
            {
                if (m_timingSettings == null) SetPropertyUtility.GetClass(ref m_timingSettings, true, 1);
                return m_timingSettings;
            }
            set
            {
                SetPropertyUtility.SetClass(ref m_timingSettings, value);
            }
        }

        public Timing GetTiming(PlayDirection playDirection)
        {
            // The backward curve is used only when reflection is off; otherwise both directions
            // share the forward curve.
            if (playDirection == PlayDirection.Backward && !timingSettings.reflection)
            {
                return backwardTiming;
            }
            return forwardTiming;
        }

        public float maxDuration
        {
            get
            {
                // With reflection on, both calls return the forward timing, so this is simply its
                // total duration.
                return Mathf.Max(GetTiming(PlayDirection.Forward).totalDuration, GetTiming(PlayDirection.Backward).totalDuration);
            }
        }

        public float Duration(PlayDirection playDirection)
        {
            return GetTiming(playDirection).totalDuration;
        }

        public float valueOverTime(ITimeProvider timeProvider, PlayDirection playDirection, PlayDirection lastPlayedDirection, float scale, float min = 0, float max = 1)
        {
            float time = timeProvider.time;
            // Example: a raw value of 0.8 with scale 2 gives 1.6, which is clamped to max 1.
            float r = Mathf.Clamp((valueOverTime(ref time, playDirection, lastPlayedDirection) * scale), min, max);
            // The core overload may move time when the direction changes, so the provider must
            // receive the adjusted value.
            timeProvider.time = time;
            return r;
        }

        public float valueOverTime(ITimeProvider timeProvider, PlayDirection playDirection, PlayDirection lastPlayedDirection)
        {
            float time = timeProvider.time;
            float r = valueOverTime(ref time, playDirection, lastPlayedDirection);
            timeProvider.time = time;
            return r;
        }

        public float valueOverTime(ref float time, PlayDirection playDirection, PlayDirection lastPlayedDirection, float scale, float min = 0, float max = 1)
        {
            return Mathf.Clamp((valueOverTime(ref time, playDirection, lastPlayedDirection) * scale), min, max);
        }

        public float valueOverTime(ref float time, PlayDirection playDirection, PlayDirection lastPlayedDirection)
        {
            float value = 0;
            if (playDirection == PlayDirection.Forward)
            {
                // Example: after playing backward to a backward-curve value of 0.4, time jumps to
                // the earliest forward sample whose value is nearest 0.4, so forward play resumes
                // from 0.4 instead of jumping.
                if (!timingSettings.reflection && lastPlayedDirection == PlayDirection.Backward)
                {
                    float lastValue = backwardTiming.valueOverTime(time);
                    var backwardSample = forwardTiming.FindClosestSample(true, lastValue);
                    time = backwardSample.time;
                }
                value = forwardTiming.valueOverTime(time);
                lastPlayedDirection = playDirection;
            }

            if (playDirection == PlayDirection.Backward)
            {
                if (!timingSettings.reflection && lastPlayedDirection == PlayDirection.Forward)
                {
                    float lastValue = forwardTiming.valueOverTime(time);
                    var forwardSample = backwardTiming.FindClosestSample(true, lastValue);
                    time = forwardSample.time;
                }
                if (timingSettings.reflection)
                {
                    value = forwardTiming.valueOverTime(time);
                }
                else
                {
                    value = backwardTiming.valueOverTime(time);
                }
                lastPlayedDirection = playDirection;
            }
            // When paused, the value comes from the curve of the last direction played; if that
            // direction was also Pause, the result stays 0.
            if (playDirection == PlayDirection.Pause)
            { 
                  if (lastPlayedDirection == PlayDirection.Forward)
                        value = forwardTiming.valueOverTime(time);
                  if (lastPlayedDirection == PlayDirection.Backward)
                        value = GetTiming(PlayDirection.Backward).valueOverTime(time);
            }
    
            return value;
        }

    }
}
