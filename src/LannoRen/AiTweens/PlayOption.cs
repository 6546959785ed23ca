/*
 * Play commands for a tween clock; NONE is -1, so START is 0.
 */
namespace LannoRen.AiTweens
{
    public enum PlayOption
    {
        NONE = -1,
        START,
        STEP_BACKWARD,
        BACKWARD,
        FORWARD,
        STEP_FORWARD,
        RESET_TO_END,
        PAUSE, 
    } 
}
