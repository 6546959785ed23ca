/*
 * Direction a tween clock runs in, with Pause as a third state.
 */
namespace LannoRen.AiTweens
{
    public enum PlayDirection
    {
        Forward,
        Backward,
        Pause,
    }
}
