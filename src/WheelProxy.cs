/*
 * Holds wheel tuning values that WheelVariablesEditor reads and writes: the maximum rotation angle
 * (default 90) and the brake multiplier (default 1.5). It also has a static IsWheelConnected flag
 * shared across instances, the player reference, and private enums for force-feedback state and
 * input readings.
 */
using UnityEngine;

public class WheelProxy : MonoBehaviour
{
    public float MaxWheelRotationAngle = 90;
    public float BrakeMultiplier = 1.5f;

    private ForceFeedbackState ffstate = ForceFeedbackState.Disconnected;
    public static bool IsWheelConnected = false;

    public Gameplay.Player player { get; set; }

    private enum ForceFeedbackState
    {
        Unloaded = 0,
        Loaded,
        Disconnected
    }

    private enum NavigationReadings
    {
        X_Button = 0,
        Y_Button,
        B_Button,
        A_Button,
        DPadDown,
        DPadUp,
        DPadRight,
        DPadLeft,
        MenuButton,
        ViewButton,
        LeftPaddle,
        RightPaddle,
        LSB,
        RSB
    }

    private enum WheelReadings
    {
        Throttle = 0,
        Brake,
        Clutch,
        HandBrake,
        RotationAngle
    }

}
