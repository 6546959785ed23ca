/*
 * Time states: PAUSE 0, NORMAL 1 and SUMMARYPAUSE 2, so an unset field reads as PAUSE.
 */
namespace Gameplay
{
    public enum TimeState
    {
        PAUSE,
        NORMAL,
        SUMMARYPAUSE,
    }
}
