/*
 * Gameplay modes numbered 1 to 4; no member has the value 0.
 */
namespace Gameplay
{
    public enum GameplayMode
    {
        SinglePlayer = 1,
        Ghost = 2,
        Multiplayer = 3,
        Splitscreen = 4,
    }
}
