/*
 * Scores one player's drive and keeps the race clock, checkpoints, laps and bonus statistics for
 * the current level. Setup binds the player and clears state, Prepare picks ghost and timer rules
 * by career mode, and the warmup callbacks start ghost playback and recording. After that, Update
 * counts down time and LateUpdate adds drift points every frame. The track's checkpoint,
 * track-point and finish events feed split times, drive quality and per-lap averages, which the
 * boolean checks later compare against limits. OnFinish saves best results and achievement stats,
 * then Stop resets everything for the next run.
 */
using System.Collections.Generic;
using UnityEngine;
using Torvivio.Gameplay;
using Torvivio.Engine;
using Torvivio.Gameplay.Track;
using System.Linq;
using System;

namespace Gameplay
{
    public class PointsCollector : MonoBehaviour, Torvivio.Gameplay.Track.TrackUserEventListneer
    {
        /// <summary>
        /// Both properties read through _player, so they can be used only after Setup has run.
        /// </summary>
        public GameplayStats stats { get { return _player.stats; } }
        public GameplayStates states { get { return _player.states; } }

        /// <summary>
        /// Distance at which both the track-point collect quality and the line-following score
        /// multiplier fall to zero.
        /// </summary>
        public const float errorDistance = 10;

        /// <summary>
        /// Looked up from the GlobalAssets singleton on every access rather than cached.
        /// </summary>
        private TrackManager track { get { return SingletonBehaviour<GlobalAssets>.instance.TracksContainer; } }
        private CareerMode careerMode;
        private Level currentLevel;
        private LevelStatistic levelStatistic;
        /// <summary>
        /// Per-checkpoint and per-lap line-following averages, stored as truncated percentages
        /// (quality times 100) by AverageDistancePerCheckpoint and AverageDistancePerLap.
        /// </summary>
        private List<int> CheckPointDistanceList = new List<int>();
        private List<int> LapDistanceList = new List<int>();
        /// <summary>
        /// One truncated percentage per collected track point, and the score gained in each
        /// completed lap.
        /// </summary>
        private List<int> DrivingLineSegments = new List<int>();
        private List<int> ScorePerLap = new List<int>();
        /// <summary>
        /// Seconds between consecutive checkpoint events, merged into the level's best split times
        /// by CompareTimes.
        /// </summary>
        private List<float> CheckPointTimes = new List<float>();
        /// <summary>
        /// Despite its name, this holds the latest collect quality from 0 to 1, where 1 means the
        /// track point was taken exactly on the line.
        /// </summary>
        private float distanceFromTrack = 0f;

        /// <summary>
        /// Update counts down time only while _trackFinished is false, which is from OnEndWarmap
        /// until Stop. UpdateRank runs only while _ghostFinished is false, which is from Prepare
        /// until Stop.
        /// </summary>
        private bool _trackFinished = true;
        private bool _ghostFinished = true;

        private float prevGameplayTime = 0f;
        private float bonusEventDriftQuality;
        private float bonusEventDriftVelocity;

        List<float> SegmentDriveQualityList = new List<float>();

        /// <summary>
        /// The running sums and counters below feed the bonus statistics, and ResetAllBonusStats
        /// zeroes them between races.
        /// </summary>
        private float averageDistancePerCheckpoint = 0f;
        private float tempAverage = 0f;
        private float distanceSum = 0f;
        private float averageDistancePerLap = 0f;
        private float averageDistancePerLapSum = 0f;
        private float tempAverageDistancePerLap = 0f;
        private int localCounter = 0;

        private float averageDistancePerRace = 0f;
        private float averageDistancePerRaceSum = 0f;
        private float trackPointsLocalCounter = 0f;
        private float scorePerLapLocal = 0f;
        private float tempScore = 0f;

        private float averageSpeedSumKMH = 0f;
        private float averageSpeedSumMPH = 0f;
        private float localCounterSpeed = 0f;

        private float driftDurationSum = 0f;
        private float localDriftQuality = 0f;
        private float localCounterDrift = 0f;

        private float deepDriftDurationSum = 0f;
        private float localDeepDriftQuality = 0f;
        private float localCounterDeepDrift = 0f;

        /// <summary>
        /// Final figures compared by the check methods. RaceDistance and the two drift durations
        /// are percentages from 0 to 100.
        /// </summary>
        private int RaceDistance = 0;
        private int AverageSpeedKMH = 0;
        private int AverageSpeedMPH = 0;
        private int AverageDriftDuration = 0;
        private int AverageDeepDriftDuration = 0;
        private int LapsCounter = 0;
        private int LegendaryScore = 0;

        private List<int> _ghostTrackScore = new List<int>();
        private List<int> _myTrackScore = new List<int>();
        /// <summary>
        /// Segment score at each checkpoint passed. Its count is also the index of the reference
        /// score that UpdateRank compares against in CircuitDrift.
        /// </summary>
        private List<int> _scoresOnCheckpoints = new List<int>();
        /// <summary>
        /// Stored best split times, or 30, 60, 90 and so on seconds when none are stored; built in
        /// SetupDelegates.
        /// </summary>
        private float[] TopCheckPointTimes;
        private int _currentTargetCheckPoint = 0;
        private int _trackPointsPassed = 0;
        /// <summary>
        /// Reference per-checkpoint scores from the best run. It is never empty after
        /// SetReferenceResults.
        /// </summary>
        private int[] _topResults = null;
        /// <summary>
        /// Checkpoints passed in the current lap. AverageDistancePerLap resets it to 0 when a lap
        /// completes, and AverageDistancePerCheckpoint uses it as the segment index.
        /// </summary>
        private int _checkPointPassed;

        bool SetGhost;
        /// <summary>
        /// Longest single continuous drift on each side, in seconds. The Temp fields time the drift
        /// in progress.
        /// </summary>
        private float driftingLeftTimeCounter;
        private float driftingRightTimeCounter;
        float driftingLeftTimeCounterTemp;
        float driftingRightTimeCounterTemp;
        /// <summary>
        /// bestTime and time hold values truncated to milliseconds for the achievement report in
        /// OnFinish.
        /// </summary>
        private float bestTime;
        private float time;

        private float timeInHours;
        /// <summary>
        /// Kilometres driven, accumulated each frame from the speed in km/h.
        /// </summary>
        private float totalDistance;

        /// <summary>
        /// Update and LateUpdate do nothing while this is false. Setup raises it and Stop clears
        /// it.
        /// </summary>
        [System.NonSerialized]
        private bool inicialized = false;

        private Player _player;
        private Transform _playerCarTransform;
        private Rigidbody _playerCarRig;

        /// <summary>
        /// Must run before Prepare, which reads careerMode, currentLevel and levelStatistic set
        /// here. The flag is dropped first so per-frame scoring stays off while stats and the
        /// per-race lists are cleared, then raised once they are empty.
        /// </summary>
        public void Setup( Player player )
        {
            _player = player;
            _playerCarRig = _player.playerCar.rigidBody;
            _playerCarTransform = _player.playerCar.gameObject.transform;

            careerMode = CareerModeManager.careerMode;
            currentLevel = LevelsManager.instance.currentLevel;
            levelStatistic = currentLevel.GetStats( player );

            inicialized = false;
            _currentTargetCheckPoint = 0;

            stats.Clear();

            CheckPointTimes.Clear();
            _scoresOnCheckpoints.Clear();
            SegmentDriveQualityList.Clear();
            inicialized = true;
        }

        /// <summary>
        /// Chooses ghost use, first checkpoint and starting time for the level's career mode. A
        /// ghost is used only in Tracks mode outside splitscreen and when GhostController.Enabled
        /// is set. CircuitDrift modes instead prime the track-point harvest for segment 0.
        /// </summary>
        public void Prepare()
        {
            _ghostFinished = false;

           
            if( careerMode == CareerMode.Freestyle )
                SetGhost = false;
            else if( careerMode == CareerMode.Tracks )
            {


                if( GameplayModeManager.gameplayMode != GameplayMode.Splitscreen )
                {
  
                    SetGhost = GhostController.Enabled;


                    if( SetGhost )
                    {
                        SingletonBehaviour<GhostController>.instance.ShowGhost();
                        SetupGhost();
                    }
                }
                else
                    SetGhost = false;
            }
            else if( careerMode == CareerMode.CircuitDrift || careerMode == CareerMode.CircuitDriftTutorial )
            {
                // Number of track points in the first segment, so the harvest display knows how
                // many to expect.
                int trackPointsToHarvest = track.Track.GetTrackPoints( 0 );
                stats.trackPointHarvestInfo.Inicialize( trackPointsToHarvest );
                SetGhost = false;
            }

            if( careerMode != CareerMode.Freestyle )
            {
                stats.checkpointInfo.SetNew( track.Track.GetCheckPointPosition( 0 ) );
                _trackPointsPassed = 0;
                _trackFinished = true;

                // The predicted time is rounded down to a multiple of 10 seconds before the level
                // handicap is added: a prediction of 47.3 s with a handicap of 5 gives 40 + 5 = 45
                // s. SegmentDriveQualityList is empty right after Setup, so the average drive
                // quality counts as 1 here.
                float timeInSec =  (int)( GetPredictedTime( 0 ) / 10f ) * 10 + currentLevel.TimeHandicap;
                // Without the fast-time option the start time is at least 30 s, which also covers
                // modes where GetPredictedTime returns 0.
                if( !GlobalOptions.fastTime && timeInSec < 30 )
                    timeInSec = 30;

                stats.SetupTimes( timeInSec );

                // Lets the track report this player's checkpoint events again; Stop locks the
                // player.
                track.Track.UnlockPlayer( _player.playerId );


                // Per-checkpoint scores of the best run so far become the reference that
                // UpdateRank shows the difference against.
                SetReferenceResults( levelStatistic.BestCheckPointsScores );
                states.inRace = false;
            }
            else
            {
                // Freestyle has no checkpoints, so only a fixed time budget from the balance
                // settings is set.
                stats.timeLeft = SingletonBehaviour<GameplayBalance>.instance.freeStyleTime;
            }


            SetupDelegates();
        }

        void SetupGhost()
        {
            if( SingletonBehaviour<GhostController>.instance!= null && GameplayModeManager.gameplayMode != GameplayMode.Splitscreen )
            {
                SingletonBehaviour<GhostController>.instance.Prepare();
            }
        }

        /// <summary>
        /// Cancels any ghost playback or recording when this component is disabled.
        /// </summary>
        private void OnDisable()
        {
            if( GhostController.instance != null )
                GhostController.instance.CancelGhost();
        }

        /// <summary>
        /// Despite the name, this loads the stored best split times into TopCheckPointTimes. The
        /// stored value is a colon-separated list of seconds, parsed only when its first entry is a
        /// number. With nothing stored, checkpoint i gets a default of 30 + 30 × i seconds, so 30,
        /// 60, 90 and so on.
        /// </summary>
        void SetupDelegates()
        {
            if( LevelsManager.instance.currentLevel.careerMode != CareerMode.Freestyle )
            {
                TopCheckPointTimes = new float[track.Track.CheckPointsCount];

                if( levelStatistic.CheckPointTimes != null )
                {
                    string[] checkPointTimesString = levelStatistic.CheckPointTimes.Split( ':' );

                    float passingTime;
                    if( float.TryParse( checkPointTimesString[0], out passingTime ) )
                    {
                        for( int i = 0; i < checkPointTimesString.Length; ++i )
                        {
                            TopCheckPointTimes[i] = float.Parse( checkPointTimesString[i] );
                        }
                    }
                }
                else
                {
                    for( int i = 0; i < TopCheckPointTimes.Length; ++i )
                    {
                        TopCheckPointTimes[i] = 30 + 30 * i;
                    }
                }
            }
        }

        /// <summary>
        /// Starts ghost playback during the warmup, before the race itself begins, in Tracks mode
        /// outside splitscreen.
        /// </summary>
        public void OnHalfEndWarmap()
        {
            if( careerMode == CareerMode.Tracks && GameplayModeManager.gameplayMode != GameplayMode.Splitscreen )
            {
                if( SetGhost && SingletonBehaviour<GhostController>.instance != null )
                {
                    SingletonBehaviour<GhostController>.instance.Play();
                }
            }
        }

        /// <summary>
        /// Starts the race, so the timer in Update begins counting. In Tracks mode outside
        /// splitscreen the ghost also starts recording the player's car transform.
        /// </summary>
        public void OnEndWarmap()
        {
            _trackFinished = false;
            states.inRace = true;
            if( careerMode == CareerMode.Tracks && GameplayModeManager.gameplayMode != GameplayMode.Splitscreen )
            {
                if( SingletonBehaviour<GhostController>.instance != null )
                {
                    SingletonBehaviour<GhostController>.instance.Setup( _player.playerCar.gameObject.transform );
                    SingletonBehaviour<GhostController>.instance.Record();
                }
            }
        }

        /// <summary>
        /// Shows the player's score minus a reference score on the checkpoint indicator and reports
        /// progress to the HUD. In Tracks mode the reference is the ghost's live score or, without
        /// a ghost, the best run's first stored score. In CircuitDrift the current segment score is
        /// compared with the best run's score for the same segment, and with 0 once past the stored
        /// checkpoints. Example: a segment score of 1200 against a reference of 1500 shows -300.
        /// </summary>
        void UpdateRank()
        {
            if( _ghostFinished ) return;

            if( careerMode == CareerMode.Tracks )
            {
                var ghostScore = SetGhost ? SingletonBehaviour<GhostController>.instance.PlayerScore : _topResults[ 0 ];
                int scoreToShow = (int)( stats.score - ghostScore );
                _player.playerUI.checkpointIndicator.UpodateScore( scoreToShow, ghostScore );
                LannoRen.Functionality.HUDController.ReportPlayerProgress( _player.playerId, (int)stats.score, false );
                if( SetGhost )
                    LannoRen.Functionality.HUDController.ReportPlayerProgress( -1, ghostScore, true );
            }
            else if( careerMode == CareerMode.CircuitDrift )
            {
                var score = _scoresOnCheckpoints.Count < _topResults.Length ? _topResults[ _scoresOnCheckpoints.Count ] : 0;
                int scoreToShow = (int)( stats.trackSegmentScore - score );
                _player.playerUI.checkpointIndicator.UpodateScore( scoreToShow, score );
                LannoRen.Functionality.HUDController.ReportPlayerProgress( _player.playerId, (int)stats.score, false );
                if( SetGhost )
                    LannoRen.Functionality.HUDController.ReportPlayerProgress( -1, score, true );
            }
        }

        /// <summary>
        /// The timer and drift timing run here every frame; scoring itself is done in LateUpdate.
        /// </summary>
        void Update()
        {
            if( !inicialized ) return;

            UpdateRank();

            if( !_trackFinished )
            {
                bool trackOver = false;
                // Gameplay time advances even when the timer option is disabled; only timeLeft
                // stops decreasing.
                stats.gameplayTime += Time.deltaTime;
                float timeLeft = stats.timeLeft;

                if( !GlobalOptions.timerDisabled )
                {
                    timeLeft -= Time.deltaTime;
                }

                // Reaching zero clamps the timer and ends the run with EndOfTime through OnFinish,
                // which calls Stop and so halts this branch.
                if( timeLeft <= 0 )
                {
                    _player.states.gameplayState = GameplayState.EndOfTime;
                    timeLeft = 0;
                    trackOver = true;
                }

                stats.timeLeft = timeLeft;

                if( trackOver )
                    OnFinish();
            }

            // Drift timing runs on every initialized frame, including before OnEndWarmap starts
            // the race.
            CalculateDriftTime();
        }

        /// <summary>
        /// Finishes the run on time-out or track completion. Drift time, gameplay time and the
        /// legendary score are captured first, because Stop, called at the end, clears stats and
        /// the bonus counters they come from.
        /// </summary>
        public void OnFinish()
        {
            if( _player == null )
                return;

            SelectAndSendBestDriftTime();
            GetAndSendGameplayTime();
            LegendaryScoreFunc();
            levelStatistic.numberOfGameplays++;
            _player.states.levelStatisctic = levelStatistic;

            if( careerMode != CareerMode.Freestyle )
            {
                levelStatistic.ComputeStatsBeforeGameplay();

                // compute new best values
                levelStatistic.BestCheckPointsTimes = CompareTimes();

                // Record new gameplay (it also adds the cash reward to the player's fund)
                levelStatistic.RecordNewGameplayEntry( (int)stats.score, stats.gameplayTime, this );

                // Only a new highscore replaces the stored per-checkpoint scores, so the next
                // Prepare compares against the best run rather than the last one.
                if( levelStatistic.lastEntry.additionalData.isNewHighscore )
                {
                    GLog.Send( "Best Score: " + stats.score + " [Last: " + levelStatistic.lastEntry.score + "]", GLog.ELogType.Score );

                    //We update check point scores for ghost;
                    //Doesn't really need to convert to int but we leave it for any possible later use                    
                    levelStatistic.BestCheckPointsScores = _scoresOnCheckpoints.ToArray();
                }

                // Submit auto spline results
                if( careerMode == CareerMode.Tracks || careerMode == CareerMode.CircuitDrift)
                {
                    // The score and the highscore flag are handed to the ghost controller together
                    // when recording stops.
                    if( SingletonBehaviour<GhostController>.instance != null && GameplayModeManager.gameplayMode != GameplayMode.Splitscreen )
                    { 
                        //don't really need to convert to int but we leave it for any possible later use
                        SingletonBehaviour<GhostController>.instance.StopRecord( (int)stats.score, levelStatistic.lastEntry.additionalData.isNewHighscore );
                    }
                }
                // In multiplayer, the rival's score from the ghost controller decides a win or a
                // loss for the achievement stats.
                if( GameplayModeManager.gameplayMode == GameplayMode.Multiplayer )
                {
                    if( SingletonBehaviour<GhostController>.instance != null )
                    {
                        float myScore = stats.score;
                        int rivalScore = SingletonBehaviour<GhostController>.instance.Rival.Score;
                        // True only when the player beats the rival. A tie counts as a loss.
                        bool playerWon = false;
                        if( myScore > rivalScore )
                        {
                            playerWon = true;
                        }
                        Singleton<AchievementStatsProxy>.Instance.UpdateMultiplayerWinsAndLosses( _player.profile.UID, playerWon );
                    }
                }
            }

            levelStatistic.Save();
            _player.inventory.Save();

            #region ACHIEVEMENTS

            // 5.00 just playing the game -> better stat tracking and trophies collection
            Level currentLevel = SingletonBehaviour<GlobalAssets>.instance.levelsManager.currentLevel;
            var levelName = currentLevel.levelPreffName;
            int score = levelStatistic.lastEntry.score;

            int random = UnityEngine.Random.Range( 0, 10 );

            // A run with at least one lap counted is reported as finished.
            // TrackFinishedEventHandler increments the lap before calling OnFinish.
            var laps = _player.stats.lap;
            var engineHP = _player.currentEngineHP;
            bool trackFinished = laps > 0;
            var carID = _player.currentCarID;
            var currentTrackStarsGot = levelStatistic.lastEntry.star;

            // Three stars on this run add progress to the stars achievement for this level.
            if( currentTrackStarsGot == 3 )
                Singleton<AchievementStatsProxy>.Instance.UpdateStarsProgressOnTrack( _player.profile.UID, levelName );

            // time, bestTime and totalDistance must still hold this run's values here, because
            // Stop below zeroes bestTime and totalDistance through ResetAllBonusStats.
            Singleton<AchievementStatsProxy>.Instance.UpdateEndRoundStats( _player.profile.UID, levelName, ( uint )score, ( uint )time, ( uint )laps, ( uint )engineHP, trackFinished, carID, currentTrackStarsGot, bestTime, totalDistance );
            #endregion
            GameplayController.SavePreffsToStorage();

            // trigger everything that needs to happen at the end
            Stop();
            // Stop has already locked the player and cleared stats by the time the game is ended
            // and the summary GUI is called.
            GameplayController.EndGame(_player);
            _player.states.callSummaryGUI();
        }

        /// <summary>
        /// Ends scoring by disabling per-frame updates and halting the timer and rank display. It
        /// also locks the player on the track and clears stats, the checkpoint count for the lap,
        /// the segment score list and the bonus statistics.
        /// </summary>
        public void Stop()
        {
            inicialized = false;
            _trackFinished = true;
            _ghostFinished = true;
            track.Track.LockPlayer( _player.playerId );
            _checkPointPassed = 0;

            states.inRace = false;
            stats.Clear();

            _myTrackScore.Clear();

            ResetAllBonusStats();
        }  
        
        /// <summary>
        /// Returns the time bonus in seconds for reaching the given checkpoint. In CircuitDrift,
        /// the zone value from the balance settings is scaled by the average drive quality of the
        /// segment just driven (0 to 100 per point, or 1 when none were collected). For checkpoint
        /// 0 it is also scaled by the zone start booster. Tracks mode uses the level's perfect time
        /// and handicap, and any other mode returns 0.
        /// </summary>
        float GetPredictedTime( int checkPointIndex )
        {
            float averageDriveQ = SegmentDriveQualityList.Count > 0 ? SegmentDriveQualityList.Sum() / SegmentDriveQualityList.Count : 1f;
            float checkPointDistance = track.Track.GetTrackDistance( checkPointIndex );
            float predictedTime = 0f;

            if( careerMode == CareerMode.CircuitDrift )
                predictedTime = ( checkPointIndex == 0 ? SingletonBehaviour<GameplayBalance>.instance.zoneStartBooster : 1f ) * SingletonBehaviour<GameplayBalance>.instance.EvaluateZone( checkPointDistance, stats.gameplayTime, currentLevel.LevelHandicap ) * averageDriveQ;
            else if( careerMode == CareerMode.Tracks )
                predictedTime = SingletonBehaviour<GameplayBalance>.instance.EvaluateTrack( currentLevel.perfectTime, currentLevel.LevelHandicap );

            return predictedTime;
        }

        void OnCheckPoint( int index )
        {
        }

        void OnTrackPoint( TrackPoint point, float collectDistance )
        {
        }


        /// <summary>
        /// Scores drifting each frame after physics. Speed quality is the squared position of the
        /// speed between the minimum and maximum drift velocity, and angle quality is cubed and
        /// multiplied by it. Example: with velocities of 20 to 120 km/h and a speed of 70, speed
        /// quality is 0.5² = 0.25, and an angle halfway through its range gives 0.5³ × 0.25 ≈
        /// 0.031.
        /// </summary>
        void LateUpdate()
        {
            if( !inicialized ) return;

            // Unity's object test skips scoring while the car's rigidbody is missing or destroyed.
            if( _player.playerCar.rigidBody)
            {
                float speed = _player.playerCar.rigInfo.speedKMPH;
                // Distance is added on every initialized frame, warmup included.
                TraveledDistance(speed);

                float driftQuality = 0f;
                float velocityQuality = 0f;

                if( speed > SingletonBehaviour<GameplayBalance>.instance.minDriftVelocity )
                {
                    velocityQuality = Mathf.InverseLerp( SingletonBehaviour<GameplayBalance>.instance.minDriftVelocity, SingletonBehaviour<GameplayBalance>.instance.maxDriftVelocity, speed );
                }
                else
                    velocityQuality = 0f;

                if( velocityQuality > 0 )
                    velocityQuality = Mathf.Pow( velocityQuality, 2f );
                else
                    velocityQuality = 0f;

                driftQuality = Mathf.Pow( Mathf.InverseLerp( SingletonBehaviour<GameplayBalance>.instance.minDriftAngle, SingletonBehaviour<GameplayBalance>.instance.maxDriftAngle, stats.driftAngle ), 3 ) * velocityQuality;
                localDriftQuality = driftQuality;
                // Both qualities are smoothed toward the frame value. Drift quality moves five
                // times faster, so a held drift builds up while a short twitch barely counts.
                stats.velocityQuality = Mathf.Lerp( stats.velocityQuality, velocityQuality, Time.deltaTime * 1f ); //representing driveQuality beside driftQuality
                stats.driftQuality = Mathf.Lerp( stats.driftQuality, driftQuality, Time.deltaTime * 5f ); //for hold drift

                bonusEventDriftQuality = stats.driftQuality; //recorded variable for achievement purpose
                bonusEventDriftVelocity = stats.velocityQuality;


                // A smoothed drift quality of 1 earns 10000 points per second times the balance
                // scale, before the modifiers below.
                float pointsToAdd = stats.driftQuality * 10000 * SingletonBehaviour<GameplayBalance>.instance.pointsScale;

                if( careerMode == CareerMode.CircuitDrift || careerMode == CareerMode.Tracks )
                {
                    // Line-following multiplier from the track's error: (10 − error) / 10, clamped
                    // to 0..1 and raised to 0.2. An error of 0 keeps full points, an error of 5
                    // keeps about 87%, and an error of 10 or more gives none.
                    pointsToAdd *= Mathf.Pow( Mathf.Clamp01( ( errorDistance - track.Track.error ) / errorDistance ), 0.2f );
                }

                if( careerMode == CareerMode.Tracks )
                {
                    // During the initiation countdown no points are scored; when it reaches zero
                    // the state switches to InGame.
                    if( stats.iniciationTimer > 0 )
                    {
                        pointsToAdd = 0f;
                        stats.iniciationTimer -= Time.deltaTime;

                        if( stats.iniciationTimer <= 0 )
                        {
                            _player.states.gameplayState = GameplayState.InGame; //RUN THE TRACK
                        }
                    }
                    else if( pointsToAdd > 1 )
                    {
                        // After the countdown, scoring above 1 point per second puts the player in
                        // Recovering. Anything less sets Consuming and drains 10 points per
                        // second.
                        states.lifeState = LifeState.Recovering;
                    }
                    else
                    {
                        states.lifeState = LifeState.Consuming;
                        pointsToAdd = -10f;
                    }
                }

                // Points are per second, so they are scaled by frame time and then added to both
                // the current segment score and the run total.
                stats.pointsDelta = pointsToAdd * Time.deltaTime;
                stats.trackSegmentScore += stats.pointsDelta;
                stats.score += stats.pointsDelta;
            }
        }

        /// <summary>
        /// An empty array is replaced by a single zero, so index 0 exists for UpdateRank.
        /// </summary>
        public void SetReferenceResults( int[] trackResults )
        {
            _topResults = trackResults.Length > 0 ? trackResults : new int[1];
        }

        /// <summary>
        /// Tracks the longest uninterrupted drift on each side. While the car drifts beyond five
        /// times the minimum drift angle, that side's running timer grows. Once the drift drops
        /// below that angle or ends, each running timer that beats its stored maximum replaces it,
        /// and both restart at 0.
        /// </summary>
        public void CalculateDriftTime()
        {
            //left drift time computation
            if( states.inDrift && stats.driftAngle > SingletonBehaviour<GameplayBalance>.instance.minDriftAngle*5f)
            {
                if( states.isDriftingLeft )
                {
                    driftingLeftTimeCounterTemp += Time.deltaTime;
                }

                //right drift time computation
                if( states.isDriftingRight )
                {
                    driftingRightTimeCounterTemp += Time.deltaTime;
                }
            }
            else
            {
                //left drift limiter
                if( driftingLeftTimeCounterTemp > driftingLeftTimeCounter )
                {
                    driftingLeftTimeCounter = driftingLeftTimeCounterTemp;
                }

                //right drift limiter
                if( driftingRightTimeCounterTemp > driftingRightTimeCounter )
                {
                    driftingRightTimeCounter = driftingRightTimeCounterTemp;
                }
                driftingLeftTimeCounterTemp = 0;
                driftingRightTimeCounterTemp = 0;
            }
        }


        /// <summary>
        /// Picks the longer side's maximum drift and truncates it to whole milliseconds: 3.45678 s
        /// becomes 3456 and then 3.456 s.
        /// </summary>
        public void SelectAndSendBestDriftTime()
        {
            //send and reduce long drift time
            if( driftingLeftTimeCounter > driftingRightTimeCounter )
            {
                bestTime = driftingLeftTimeCounter;
            }
            else
                bestTime = driftingRightTimeCounter;

            bestTime *= 1000;
            int bestTimeInt = (int)bestTime;
            bestTime = bestTimeInt / 1000f;
        }

        /// <summary>
        /// Speed in km/h times the frame time converted to hours gives kilometres: 90 km/h over a 1
        /// s frame adds 0.025 km.
        /// </summary>
        public void TraveledDistance(float speed)
        {
            if( _player.playerCar.rigidBody != null )
            {
                timeInHours = ( Time.smoothDeltaTime ) / 60 / 60;
                totalDistance += speed * timeInHours;
            }
        }

        /// <summary>
        /// Copies gameplay time truncated to milliseconds, the same way as
        /// SelectAndSendBestDriftTime.
        /// </summary>
        public void GetAndSendGameplayTime()
        {
            time = stats.gameplayTime;
            time *= 1000;
            int timeInt = (int)time;
            time = timeInt / 1000f;
        }

        /// <summary>
        /// Returns the seconds since the previous call and moves the marker forward, so each call
        /// yields one split. The marker starts at 0 after ResetAllBonusStats.
        /// </summary>
        public float CalculateTimeBetweenCheckpoints()
        {
            float calculatedTime = stats.gameplayTime - prevGameplayTime;
            prevGameplayTime = stats.gameplayTime;

            return calculatedTime;
        }

        /// <summary>
        /// Merges this run's split times with the stored best ones, keeping the smaller value per
        /// checkpoint and treating 0 or less as no record. When this run has more splits, the
        /// stored array is first grown with zeros. Example: stored [12, 0] and this run [10, 15,
        /// 20] become [12, 0, 0] and then [10, 15, 20]. Entries beyond this run's count keep their
        /// stored values.
        /// </summary>
        public float[] CompareTimes()
        {
            float[] bottomTime;

            if( CheckPointTimes.Count() > levelStatistic.BestCheckPointsTimes.Length )
            {
                int checkPointTimes = CheckPointTimes.Count();
                int levelStatisticsBestCheckPointsTimesLenght = levelStatistic.BestCheckPointsTimes.Length;

                int result = checkPointTimes - levelStatisticsBestCheckPointsTimesLenght;

                bottomTime = levelStatistic.BestCheckPointsTimes;
                // Array.Resize allocates a new array and copies the old entries into it, so the
                // stored array itself is not changed in this branch.
                Array.Resize( ref bottomTime, checkPointTimes );

                for( int i = checkPointTimes - result; i < bottomTime.Length; i++ )
                {
                    bottomTime[i] = 0;
                }
            }
            else
            {
                bottomTime = levelStatistic.BestCheckPointsTimes;
            }

            // resultTime refers to the same array as bottomTime, so the loop overwrites it in
            // place. Without a resize, that array is levelStatistic's stored one.
            float[] resultTime = bottomTime;

            for( int i = 0; i < CheckPointTimes.Count(); i++ )
            {
                if( bottomTime[i] <= 0 )
                {
                    resultTime[i] = CheckPointTimes[i];
                }
                else if( ( CheckPointTimes[i] < bottomTime[i] ) && ( bottomTime[i] > 0 ) )
                {
                    resultTime[i] = CheckPointTimes[i];
                }
                else
                {
                    resultTime[i] = bottomTime[i];
                }
            }

            return resultTime;
        }

        /// <summary>
        /// Handles a checkpoint event by recording the split and applying the mode's rules. It then
        /// stores the segment score and starts a new segment.
        /// </summary>
        public void CheckPointReachedEventHandler( int index )
        {
            if( _player == null )
                return;
            float timeBetweenCheckpoints = CalculateTimeBetweenCheckpoints();
            CheckPointTimes.Add( timeBetweenCheckpoints );


            // A bit specific way, but faster and no extra GC moves. It's still uses ghost file though
            if( careerMode == CareerMode.Tracks )
            {
                UpdateRank();
            }
            else if( careerMode == CareerMode.CircuitDrift )
            {
                // Computed before SegmentDriveQualityList is cleared below, so the bonus for the
                // next zone depends on how well the finished segment was driven. Bonuses under 1 s
                // are not added.
                float predictedTime = GetPredictedTime( index + 1 );
                if( predictedTime >= 1 )
                {
                    stats.timeLeft += predictedTime;
                }

                _currentTargetCheckPoint++;

                stats.checkpointInfo.SetNew( track.Track.GetCheckPointPosition( index + 1 ) );


                // Primes the harvest display with the number of track points in the next segment.
                stats.trackPointHarvestInfo.Inicialize( track.Track.GetTrackPoints( index + 1 ) );

                // A new lap is counted when the next checkpoint index is a multiple of the
                // checkpoint count, i.e. on the last checkpoint of each lap.
                if( ( index + 1 ) % track.Track.CheckPoints.Count == 0 ) //new lap
                {
                    _player.stats.lap++;

                    Debux.Log( "LAP: " + _player.stats.lap );
                }
            }
            else if( careerMode == CareerMode.CircuitDriftTutorial )
            {
                _currentTargetCheckPoint++;
                stats.checkpointInfo.SetNew( track.Track.GetCheckPointPosition( index + 1 ) );
            }

            // The stored segment scores become the per-checkpoint reference if this run sets a new
            // highscore in OnFinish.
            _scoresOnCheckpoints.Add( (int)stats.trackSegmentScore );

            _trackPointsPassed = 0;
            _checkPointPassed++;

            stats.trackSegmentScore = 0f;
            SegmentDriveQualityList.Clear();

            // Passes the segment average currently held in averageDistancePerCheckpoint, together
            // with the number of checkpoints passed in this lap.
            AverageDistancePerLap(averageDistancePerCheckpoint, _checkPointPassed);
        }

        /// <summary>
        /// Scores a collected track point by how close to the line it was taken and how well the
        /// car was drifting, then updates the per-point bonus statistics.
        /// </summary>
        public void TrackPointReachedEventHanlder( TrackPoint point, float collectDistance )
        {
            if( _player == null )
                return;

            // Uses the same curve as the line multiplier in LateUpdate: a point collected at
            // distance 5 gives 0.5^0.2 ≈ 0.87, and 10 or more gives 0.
            float collectQuality = Mathf.Pow( Mathf.Clamp01( ( errorDistance - collectDistance ) / errorDistance ), 0.2f );

            distanceFromTrack = collectQuality;
            // Drive quality ranges from 0 to 100: a collect quality of 0.87 with a smoothed drift
            // quality of 0.5 gives 43.5.
            float driveQuality = collectQuality * stats.driftQuality;
            driveQuality *= 100;

   

            // Below 0.01 counts as a miss, and in CircuitDrift modes a miss is recorded as exactly
            // 0.
            bool missed = driveQuality < 0.01f;

            Color resultColor = SingletonBehaviour<GlobalAssets>.instance != null ? SingletonBehaviour<GlobalAssets>.instance.hudPerfectColor : Color.yellow;

            if( missed )
            {
                if( careerMode == CareerMode.CircuitDrift || careerMode == CareerMode.CircuitDriftTutorial )
                {
                    resultColor = SingletonBehaviour<GlobalAssets>.instance.failColor;
                    driveQuality = 0;
                }
            }
            else
            {
                resultColor = SingletonBehaviour<GlobalAssets>.instance.hudPerfectColor;
            }

            // The point's quality goes to the harvest display at its index within the segment, and
            // to the list that GetPredictedTime averages.
            _player.stats.trackPointHarvestInfo.Record( _trackPointsPassed, driveQuality );
            SegmentDriveQualityList.Add( driveQuality );

            _trackPointsPassed++;

            // The score is clamped to 0..65535 before it is cast to ushort.
            if( SingletonBehaviour<GhostController>.instance != null )
                SingletonBehaviour<GhostController>.instance.RecordScore = (ushort)Mathf.Clamp( stats.score, 0f, ushort.MaxValue );
            _myTrackScore.Add( (int)stats.trackSegmentScore );
            // The bonus statistics that take an argument receive the 0..1 collect quality, not the
            // 0..100 drive quality, and each is sampled once per track point.
            AverageDistancePerCheckpoint(distanceFromTrack);
            AverageDistancePerRace(distanceFromTrack);
            DrivingLineOnAllSegments(distanceFromTrack);
            AverageSpeed();
            DriftDuration(distanceFromTrack);
            DeepDriftDuration(distanceFromTrack);
         }

        /// <summary>
        /// Reaching the finish counts as a completed lap before the run is finished with Success.
        /// </summary>
        public void TrackFinishedEventHandler()
        {
            _player.states.gameplayState = GameplayState.Success;
            _player.stats.lap++;
            OnFinish();
        }

        public void PositionChangedEventHandler( float splineDistance )
        {
        }

        /// <summary>
        /// Averages collect quality over the track points of the current segment. When the count
        /// reaches the segment's point total, the average is stored as a truncated percentage and
        /// the sums restart. Example: qualities of 0.9, 0.8 and 0.92 over a three-point segment
        /// average 0.873 and store 87.
        /// </summary>
        public void AverageDistancePerCheckpoint(float _distance)
        {
            float distance = _distance;
            distanceSum += distance;
            localCounter += 1;
            tempAverage = distanceSum / localCounter;
            
            if(localCounter == track.Track.GetTrackPoints(_checkPointPassed))
            {
                averageDistancePerCheckpoint = tempAverage;
                int averageDistancePerCheckpointInt = (int)(averageDistancePerCheckpoint*100);
                CheckPointDistanceList.Add(averageDistancePerCheckpointInt);
                localCounter = 0;
                distanceSum = 0;
                tempAverage = 0;
            }
        }

        /// <summary>
        /// Averages the checkpoint averages over the checkpoints passed in this lap. On the lap's
        /// last checkpoint, the lap average is stored as a percentage, the sums and
        /// _checkPointPassed restart at 0, and the lap score and lap count are updated. Example:
        /// segment averages of 0.8, 0.9, 0.7 and 0.6 over four checkpoints store 75.
        /// </summary>
        public void AverageDistancePerLap(float _averageDistancePerCheckpoint, int _checkpoint)
        {
            averageDistancePerLapSum += _averageDistancePerCheckpoint;
            tempAverageDistancePerLap = averageDistancePerLapSum / _checkpoint;

            if (_checkpoint == track.Track.CheckPointsCount)
            {
                averageDistancePerLap = tempAverageDistancePerLap;
                int averageDistancePerLapInt = (int)(averageDistancePerLap*100);
                LapDistanceList.Add(averageDistancePerLapInt);
                tempAverageDistancePerLap = 0;                
                averageDistancePerLapSum = 0;
                _checkPointPassed = 0;
                ScoreOnEachLap();
                LapsCountFunc();
            }
        }

        /// <summary>
        /// Running average of collect quality over every track point of the race, kept as a
        /// truncated percentage in RaceDistance.
        /// </summary>
        public void AverageDistancePerRace(float _distance)
        {
            averageDistancePerRaceSum += _distance;
            trackPointsLocalCounter += 1;
            averageDistancePerRace = averageDistancePerRaceSum / trackPointsLocalCounter;

            RaceDistance = (int)(averageDistancePerRace*100);
        }

        /// <summary>
        /// Keeps each track point's collect quality as a truncated percentage, in collection order.
        /// </summary>
        public void DrivingLineOnAllSegments(float _distance)
        {
            int segmentToInt = (int)(_distance*100);
            DrivingLineSegments.Add(segmentToInt);
        }

        /// <summary>
        /// The lap score is the total score gained since the previous lap ended: a total of 5200
        /// now after 3000 at the last lap stores 2200.
        /// </summary>
        public void ScoreOnEachLap()
        {
            scorePerLapLocal = stats.score - tempScore;
            ScorePerLap.Add((int)scorePerLapLocal);
            tempScore = stats.score;
        }

        public void LapsCountFunc()
        {
            LapsCounter += 1;
        }

        /// <summary>
        /// Averages speed sampled once per collected track point, not over time, in both units.
        /// </summary>
        public void AverageSpeed()
        {
            averageSpeedSumMPH += _player.playerCar.rigInfo.speedMPH;
            averageSpeedSumKMH += _player.playerCar.rigInfo.speedKMPH;
            localCounterSpeed += 1;

            AverageSpeedMPH = (int)(averageSpeedSumMPH / localCounterSpeed);
            AverageSpeedKMH = (int)(averageSpeedSumKMH / localCounterSpeed);
        }

        /// <summary>
        /// Percentage of track points collected while drifting beyond the minimum angle with a
        /// non-zero collect quality: 7 of 10 points gives 70.
        /// </summary>
        public void DriftDuration(float _distance)
        {
            localCounterDrift += 1;
            if (stats.driftAngle > SingletonBehaviour<GameplayBalance>.instance.minDriftAngle && _distance > 0)
            {
                driftDurationSum += 1;
            }

            AverageDriftDuration = (int)((driftDurationSum / localCounterDrift) * 100);
        }

         /// <summary>
         /// Same count, but with five times the minimum drift angle, the threshold that
         /// CalculateDriftTime also uses.
         /// </summary>
         public void DeepDriftDuration(float _distance)
         {
             localCounterDeepDrift += 1;
             if ( stats.driftAngle > SingletonBehaviour<GameplayBalance>.instance.minDriftAngle*5 && _distance > 0 )
             {
                 deepDriftDurationSum += 1;
             }

             AverageDeepDriftDuration = (int)((deepDriftDurationSum / localCounterDeepDrift) * 100);
         }
        
        /// <summary>
        /// Captures the run total before Stop clears stats.
        /// </summary>
        public void LegendaryScoreFunc()
        {
            LegendaryScore = (int)stats.score;
        }

        //Show all for checks
        public void ShowCheckpointTimes()
        {
            for (int i = 0; i < CheckPointTimes.Count(); i++)
            {
                Debux.Log("Checkpoint " + (i + 1) + ": " + CheckPointTimes[i] + " s");
            }
        }

        public void ShowCheckpointList()
        {
            for (int i = 0; i < CheckPointDistanceList.Count(); i++)
            {
                Debux.Log("Checkpoint " + (i+1) + ": " + CheckPointDistanceList[i] + "%");       
            }
        }

        public void ShowLapList()
        {
            for (int i = 0; i < LapDistanceList.Count(); i++)
            {
                Debux.Log("Lap " + (i+1) + ": " + LapDistanceList[i] + "%");
            }
        }

        public void ShowRace()
        {
            Debux.Log ("Race: " + RaceDistance + "%");
        }

        public void ShowSegments()
        {
            for (int i = 0; i < DrivingLineSegments.Count(); i++)
            {
                Debux.Log("Segment " + (i+1) + ": " + DrivingLineSegments[i] + "%");
            }
        }

        public void ShowScoreOnEachLap()
        {
            for (int i = 0; i < ScorePerLap.Count(); i++)
            {
                Debux.Log("Lap " + (i+1) + " score: " + ScorePerLap[i]);
            }
        }

        public void ShowSpeed()
        {
            Debux.Log ("Speed imperial: " + AverageSpeedMPH + " MPH");
            Debux.Log ("Speed metric: " + AverageSpeedKMH + " KMH");
        }

        public void ShowDriftDuration()
        {
            Debux.Log("Drift duration: " + AverageDriftDuration + "%");
        }

        public void ShowDeepDriftDuration()
        {
            Debux.Log("Deep drift duration: " + AverageDeepDriftDuration + "%");
        }
        
        public void ShowLapsCounter()
        {
            Debux.Log("Laps passed: " + LapsCounter);
        }

        public void ShowLegendaryScore()
        {
            Debux.Log("Legendary Score: " + LegendaryScore);
        }

        /// <summary>
        /// Logs the bonus statistics in one pass; split times and per-point segments have their own
        /// log methods.
        /// </summary>
        public void ShowAll()
        {
            ShowCheckpointList();
            ShowLapList();
            ShowRace();
            ShowScoreOnEachLap();
            ShowSpeed();
            ShowDriftDuration();
            ShowDeepDriftDuration();
            ShowLapsCounter();
            ShowLegendaryScore();
        }
        //End show all for checks

        //Check all bools for if needed
        public bool DrivingLinePerCheckpointCheck(int limit)
        {
            // True only when the list is non-empty and every entry reaches the limit; the first
            // entry below the limit ends the loop with false. Example: [90, 80] with a limit of 85
            // gives false, and an empty list also gives false.
            bool val = false;
            foreach (int check in CheckPointDistanceList)
            {
                if(check >= limit)
                { val = true; }
                else
                {
                    val = false;
                    break;
                }
            }
            return val;
        }

       public bool DrivingLinePerLapCheck(int limit)
       {
           // Same rule as DrivingLinePerCheckpointCheck, applied to lap averages.
           bool val = false;
           foreach(int check in LapDistanceList)
           {
               if(check >= limit)
               { val = true; }
               else
               {
                   val = false;
                   break;
               }
           }
           return val;
       }

        public bool DrivingLinePerSegmentCheck(int limit)
        {
            // Same rule, applied to every collected track point.
            bool val = false;
            foreach (int check in DrivingLineSegments)
            {
                if (check >= limit)
                { val = true; }
                else
                {
                    val = false;
                    break;
                }
            }
            return val;
        }

        public bool ScorePerLapCheck(int limit)
        {
            // Same rule, applied to the score of each completed lap.
            bool val = false;
            foreach (int check in ScorePerLap)
            {
                if (check >= limit)
                { val = true; }
                else
                {
                    val = false;
                    break;
                }
            }
            return val;
        }

        public bool DrivingLinePerRace(int limit)
        {
            // Compares the whole-race line percentage with the limit.
            bool val = false;
                if(RaceDistance >= limit)
                { val = true; }
                else
                { val = false; }
            return val;
        }

        public bool AverageSpeedCheck(int limitInKPH)
        {
            bool val = false;

            // Converts the km/h limit to mph with the kilometre-to-mile factor and rounds up, and
            // both averages must pass. Example: a 100 km/h limit needs at least 100 km/h and 63
            // mph (62.14 rounded up).
            double calculation =(0.621371192 * limitInKPH);          

            int mph = (int)System.Math.Ceiling(calculation);

            if(AverageSpeedKMH >= limitInKPH && AverageSpeedMPH >= mph)
            {
                val = true;
            }
            else
            {
                val = false;
            }
            return val;
        }

        public bool AverageDriftDurationCheck(int limit)
        {
            // The limit is a percentage of track points, as stored by DriftDuration.
            bool val = false;
            if(AverageDriftDuration >= limit)
            { val = true; }
            else
            { val = false; }
            return val;
        }

        public bool AverageDeepDriftDurationCheck(int limit)
        {
            // The limit is a percentage of track points, as stored by DeepDriftDuration.
            bool val = false;
            if(AverageDeepDriftDuration >= limit)
            { val = true; }
            else
            { val = false; }
            return val;
        }

        public bool LapsCountCheck(int limit)
        {
            // LapsCounter counts laps completed through AverageDistancePerLap, not through the
            // finish event.
            bool val = false;
            if(LapsCounter >= limit)
            {
                val = true;
            }
            return val;
        }

        public bool LegendaryScoreCheck(int limit)
        {
            // Compares the run total captured in OnFinish.
            bool val = false;
            if(LegendaryScore >= limit)
            {
                val = true;
            }
            return val;
        }
        //End bool check


        //Function for reseting all bonus variables except getting nos cooldown
        public void ResetAllBonusStats()
        {
            // Zeroes each per-race accumulator, list and derived figure used by the checks, along
            // with split-time and drift-time tracking. LegendaryScore and time are not zeroed
            // here, and OnFinish overwrites both at the end of the next run.
            averageDistancePerCheckpoint = 0f;
            tempAverage = 0f;
            distanceSum = 0f;
            averageDistancePerLap = 0f;
            averageDistancePerLapSum = 0f;
            tempAverageDistancePerLap = 0f;
            localCounter = 0;

            averageDistancePerRace = 0f;
            averageDistancePerRaceSum = 0f;
            trackPointsLocalCounter = 0f;
            scorePerLapLocal = 0f;
            tempScore = 0f;

            averageSpeedSumKMH = 0f;
            averageSpeedSumMPH = 0f;
            localCounterSpeed = 0f;

            driftDurationSum = 0f;
            localDriftQuality = 0f;
            localCounterDrift = 0f;
            AverageDriftDuration = 0;

            deepDriftDurationSum = 0f;
            localDeepDriftQuality = 0f;
            localCounterDeepDrift = 0f;
            AverageDeepDriftDuration = 0;

            CheckPointDistanceList.Clear();
            LapDistanceList.Clear();
            DrivingLineSegments.Clear();
            ScorePerLap.Clear();
            RaceDistance = 0;
            AverageSpeedKMH = 0;
            AverageSpeedMPH = 0;
            LapsCounter = 0;
            prevGameplayTime = 0f;
            totalDistance = 0f;
            bestTime = 0f;
            driftingLeftTimeCounter = 0f;
            driftingRightTimeCounter = 0f;
            driftingLeftTimeCounterTemp = 0f;
            driftingRightTimeCounterTemp = 0f;
        }
    }
}
