/*
 * Holds one player's per-run numbers (score, segment score, timers, drift measurements and lap)
 * together with checkpoint and track-point harvest info. Clear resets the scores according to
 * CareerModeManager.careerMode and clears the two info objects, while SetupTimes resets the
 * clocks. Clear leaves timeLeft, iniciationTimer and velocityQuality untouched, so a fresh run
 * also needs SetupTimes. Several setters clamp or filter their input.
 */
using UnityEngine;

namespace Gameplay
{
    public class GameplayStats
    {
        public Player player;
        public CheckpointInfo checkpointInfo;
        public TrackPointHarvestInfo trackPointHarvestInfo;

        private float m_gameplayTime;
        private float m_iniciationTimer;
        private float m_driftQuality;
        private float m_velocityQuality;
        private float m_driftAngle;
        private float m_trackSegmentScore;
        private float m_score;
        /// <summary>
        /// Starts at 30 until SetupTimes overwrites it; Clear does not reset it.
        /// </summary>
        private float m_timeLeft = 30f;
        private float m_pointsDelta;
        public int lap;

        public GameplayStats()
        {
            checkpointInfo = new CheckpointInfo();
            trackPointHarvestInfo = new TrackPointHarvestInfo();
        }

        #region properties

        public float pointsDelta
        {
            get { return m_pointsDelta; }
            set { m_pointsDelta = value; }
        }

        public float trackSegmentScore
        {
            get { return m_trackSegmentScore; }
            // Clamped to -100..100000, so 150000 stores 100000 and -250 stores -100.
            set { m_trackSegmentScore = Mathf.Clamp(value, -100f, 100000f); }
        }

        public float timeLeft
        {
            get { return m_timeLeft; }
            set { m_timeLeft = value; }
        }

        public float gameplayTime
        {
            get { return m_gameplayTime; }
            set { m_gameplayTime = value; }
        }

        public float iniciationTimer
        {
            get { return m_iniciationTimer; }
            set { m_iniciationTimer = value; }
        }

        public float velocityQuality
        {
            get { return m_velocityQuality; }
            set { m_velocityQuality = value; }
        }

        public float driftQuality
        {
            get { return m_driftQuality; }
            set { m_driftQuality = value; }
        }

        public float driftAngle
        {
            get { return m_driftAngle; }
            set
            {
                // Stores the magnitude, or 0 when it exceeds GameplayBalance.maxDriftAngle. With a
                // limit of 60, -45 stores 45 and 70 stores 0. Every set reads the GameplayBalance
                // singleton, including Clear's set to 0, so that singleton must exist.
                if (Mathf.Abs(value) > SingletonBehaviour<GameplayBalance>.instance.maxDriftAngle)
                {
                    m_driftAngle = 0;
                }
                else
                {
                    m_driftAngle = Mathf.Abs(value);
                }
            }
        }

        public float score
        {
            get { return m_score; }
            // Clamped to 0..100000, so a negative result such as -5 stores 0.
            set { m_score = Mathf.Clamp(value, 0f, 100000f); }
        }

        public System.Action<int> onNewLastTrackPointScore = (x) => { };

        #endregion

        #region public methods

        public void Clear()
        {
            float initialScore;

            // Track modes start both scores at 1000 and every other mode starts them at 0. Both
            // values pass through the clamping setters.
            if (CareerModeManager.careerMode == CareerMode.Tracks || CareerModeManager.careerMode == CareerMode.TracksTutorial)
            {
                initialScore = 1000f;
                this.score = initialScore;
                this.trackSegmentScore = initialScore;

            }
            else
            {
                initialScore = 0f;
                this.score = initialScore;
                this.trackSegmentScore = initialScore;
            }

            this.driftAngle = 0;
            this.driftQuality = 0;
            this.gameplayTime = 0;
            this.pointsDelta = 0;
            this.lap = 0;

            this.checkpointInfo.Clear();
            this.trackPointHarvestInfo.Clear();
        }

        public void SetupTimes(float initialTimeLeft)
        {
            this.gameplayTime = 0;
            this.timeLeft = initialTimeLeft;
            // iniciationTimer restarts at GameplayBalance.lifeProtectTime on each call.
            this.iniciationTimer = SingletonBehaviour<GameplayBalance>.instance.lifeProtectTime;
        }
        #endregion
    }
}
