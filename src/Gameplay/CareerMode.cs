/*
 * Flag bits for career modes and tutorials, with values 1 to 64 and Null at 1024, which leaves
 * bits 7 to 9 unused.
 */
using System;

namespace Gameplay
{
    /// <summary>
    /// TournamentTutorial is not a real game mode
    /// </summary>
    [Flags]
    public enum CareerMode
    {
        CircuitDrift = 1 << 0,
        Tracks = 1 << 1,
        Tournament = 1 << 2,
        CircuitDriftTutorial = 1 << 3,
        TracksTutorial = 1 << 4,
        TournamentTutorial = 1 << 5,
        Freestyle = 1 << 6,
        Null = 1 << 10,
    }
}
