/*
 * Advances a play time clamped between 0 and duration, and reports it through onTimeChanged as the
 * current time, the time left and the direction. Play either sets a direction or jumps the time.
 * Update, meant to be called each frame, moves the time by GlobalTimer.realDeltaTime times
 * timeScale and switches to Pause when time reaches either end. A dirty flag set by the time
 * setter makes Update notify only when the clamped time actually changed.
 */
using UnityEngine;
using LannoRen.AiTweens;

/// <summary>
/// Dedicated to play the time.
/// </summary>
public class TweenTimeProvider : ITimeProvider
{
    private float m_time = 0;
    public float duration { get; set; }

    float m_timeScale = 1;
    public float timeScale
    {
        get
        {
            return m_timeScale;
        }
        set
        {
            m_timeScale = value;
        }
    }

    public float time
    {
        get
        {
            return m_time;
        }
        set
        {
            // Example: duration 2 and a new value of 2.3 store 2, which lets Update's exact
            // comparison with duration detect the end.
            float newTime = Mathf.Clamp(value, 0, duration);
            if (m_time != newTime)
                timeDirt = true;
            m_time = newTime;
        }
    }

    public float timeToEnd { get { return duration - time; } }

    PlayDirection m_playDirection;

    public PlayDirection playDirection
    {
        get
        {
            return m_playDirection;
        }

        set
        {
            m_playDirection = value;
        }
    }

    bool debug;

    /// <summary>
    /// Starts dirty, so the first moving Update notifies even if the clamped time does not change.
    /// </summary>
    bool timeDirt = true;

    public TweenTimeProvider(float duration = 1, bool debug = false)
    {
        this.debug = debug;
        this.duration = duration;
    }

    ///<summary>Play forward or backward until the animation reach the start or the end.</summary>
    public void Play(PlayOption playOption, float delay, bool immediateUpdate = true)
    {
        switch (playOption)
        {
            case PlayOption.NONE:
                break;
            case PlayOption.START:
                playDirection = PlayDirection.Pause;
                // Writes the field directly, skipping the clamp and the dirty flag, then notifies
                // unconditionally.
                m_time = 0;
                CallOnTimeChange();
                break;
            case PlayOption.STEP_BACKWARD:
                {
                    playDirection = PlayDirection.Backward;
                    // Steps by 1/120 s; listeners see Backward during the notification, and Pause
                    // is set afterwards.
                    time -= 1.0f / 120.0f;
                    CallOnTimeChange();
                    playDirection = PlayDirection.Pause;
                    break;
                }
            case PlayOption.BACKWARD:
                playDirection = PlayDirection.Backward;
                // With immediateUpdate, the time moves one frame right away instead of waiting for
                // the next Update.
                if (immediateUpdate)
                    Update();
                break;
            case PlayOption.FORWARD:
                playDirection = PlayDirection.Forward;
                if (immediateUpdate)
                    Update();
                break;
            case PlayOption.STEP_FORWARD:
                {
                    playDirection = PlayDirection.Forward;
                    time += 1.0f / 120.0f;
                    CallOnTimeChange();
                    playDirection = PlayDirection.Pause;
                    break;
                }
            case PlayOption.RESET_TO_END:
                playDirection = PlayDirection.Pause;
                // Jumps straight to the end and notifies, as START does for the beginning.
                m_time = duration;
                CallOnTimeChange();
                break;
            case PlayOption.PAUSE:
                playDirection = PlayDirection.Pause;
                if (immediateUpdate)
                    Update();
                break;
        }
    }

    public void Freze()
    {
    }

    public  void UnFreze()
    {
    }

	public  void Update()
    {
        if (debug)
            Debug.Log("Time Provider update " + time + " play direction " + playDirection + " time scale " + timeScale );
        if (playDirection == PlayDirection.Forward)
        {
            time += GlobalTimer.realDeltaTime * timeScale;
            if(timeDirt)
                CallOnTimeChange();
            // The setter clamps to duration, so this exact comparison becomes true once forward
            // play overshoots.
            if (m_time == duration)
            {
                playDirection = PlayDirection.Pause;
            }
        }
        else
    	if(playDirection == PlayDirection.Backward){
            time -= GlobalTimer.realDeltaTime * timeScale;
            if (timeDirt)
                CallOnTimeChange();
            if (m_time == 0)
            {
                playDirection = PlayDirection.Pause;
            }
        }
        else
		if(playDirection == PlayDirection.Pause){
		
		}
    }

    void CallOnTimeChange()
    {
        // Cleared before invoking, so a listener that changes time marks the provider dirty again
        // for the next Update.
        timeDirt = false;
        if (onTimeChanged != null)
        {
            onTimeChanged.Invoke(m_time, duration - m_time, playDirection);
        }
    }

    public System.Action<float, float, PlayDirection> onTimeChanged {
        get
        {
            return m_onTimeChanged;
        }

        set
        {
            m_onTimeChanged = value;
        }
    }

    System.Action<float, float, PlayDirection> m_onTimeChanged;
}
