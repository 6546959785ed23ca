/*
 * Controller button and pedal labels for on-screen legends, numbered 0 to 15 in declared order.
 */
namespace Gameplay
{
    public enum XBoxButtonLegend
    {
        X,
        Y,
        B,
        A,
        LeftBumper,
        RightBumper,
        LeftTrigger,
        RightTrigger,
        LeftJoystick,
        RightJoystick,
        DirectionalPad,
        BackButton,
        StarButton,
        LeftPedal,
        MiddlePedal,
        RightPedal,
    }
}
