/*
 * Phases of a match, from start and warm-up through play to the end states and MainMenu; values
 * run 0 to 9 in declared order.
 */
namespace Gameplay
{
    public enum GameplayState
    {
        StartGame,
        WarmUp,
        Inication,
        InGame,
        InMenu,
        WaitingForPlayers,
        EndOfLife,
        EndOfTime,
        Success,
        /// <summary>
        /// Is used in single player mode ( only when Splitscreen is enabled)
        /// </summary>
        MainMenu,
    }
}
