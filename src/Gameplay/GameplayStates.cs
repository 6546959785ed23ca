/*
 * Tracks one player's gameplay state, life state and time-shift flag, and notifies listeners when
 * they change. Each setter stores the new value and then invokes its callback synchronously, even
 * when the value is unchanged. The callbacks start as empty lambdas so they can be invoked without
 * null checks. The derived flags read only gameplayState.
 */
namespace Gameplay
{
    public class GameplayStates
    {
        private GameplayState m_gameplayState = GameplayState.MainMenu;
        /// <summary>
        /// GameplayController.Resume restores this value, and Pause overwrites it with the current
        /// state before changing anything.
        /// </summary>
        public GameplayState pausedState = GameplayState.WarmUp;
        public LevelStatistic levelStatisctic;

        public bool isCurrentlyPlaying;
        public bool isWarmaping;
        private bool m_TimeShift;
        private bool _timeShiftIsActivated;

        private LifeState m_lifeState;
        public bool inRace;
        public bool inDrift;
        public bool isDriftingLeft;
        public bool isDriftingRight;

        #region properties

        public bool timeShift
        {
            get { return m_TimeShift; }
            set
            {
                m_TimeShift = value;
                // Also writes the flag into the static TimeController.timeShiftValue, which every
                // instance shares, before notifying onActivationChanged.
                TimeController.timeShiftValue = value;
                onActivationChanged(this);
            }
        }

        public bool IsSteeringOn
        {
            get { return gameplayState == GameplayState.InGame || gameplayState == GameplayState.WarmUp || gameplayState == GameplayState.Inication; }
        }

        public bool IsGameOver
        {
            get { return gameplayState == GameplayState.EndOfLife || gameplayState == GameplayState.EndOfTime || gameplayState == GameplayState.Success; }
        }

        #endregion

        #region public methods
        public void Switch()
        {
            timeShift = !timeShift;
        }

        public System.Action<GameplayStates> onLifeStateChanged = (x) => { };

        public LifeState lifeState
        {
            get { return m_lifeState; }
            set
            {
                m_lifeState = value;
                onLifeStateChanged(this);
            }
        }

        public System.Action<GameplayStates> onGameplayStateChanged = (x) => { };

        public GameplayState gameplayState
        {
            get { return m_gameplayState; }
            set
            {
                m_gameplayState = value;
                onGameplayStateChanged(this);
            }
        }

        public System.Action callSummaryGUI = () =>
        {
        };

        public bool inRunningGameplay
        {
            // Excludes only the three game-over states and InMenu, so MainMenu (the initial
            // state), WarmUp, StartGame and WaitingForPlayers all count as running.
            get { return gameplayState != GameplayState.EndOfLife && gameplayState != GameplayState.EndOfTime && gameplayState != GameplayState.Success && !(gameplayState==GameplayState.InMenu); }
        }

        public System.Action<GameplayStates> onActivationChanged = (x) => { };

        #endregion
    }
}
