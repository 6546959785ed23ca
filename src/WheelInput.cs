using System.Runtime.InteropServices;

/// <summary>
/// Call Initialize once before any other call and Update once per frame before reading values.
/// Pedal values are meaningful only when the matching Is...Connected is true and IsWheelConnected
/// is false. The rotation angle is a fraction: 0.5 on a device whose maximum is 900 means 450
/// degrees. For the shifter, check for reverse before treating the value as a gear: with a max gear
/// of 7, a reading of 7 means reverse, 0 means neutral, and 1..6 are forward gears. GetPowerLevel
/// returns -1 when the wheel is unplugged, so test for that before treating the value as a 0..1
/// fraction.
/// </summary>
public sealed class WheelInput
{
    /// <summary> Initialize the SDK variables, call at the begining of your game </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern void Initialize();

    /// <summary> Update the SDK variables, call at the begining of your update loop </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern void Update();

    /// <summary> Mapping X button to the wheel, returns true if X is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsXPressed();
    /// <summary> Mapping Y button to the wheel, returns true if Y is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsYPressed();
    /// <summary> Mapping A button to the wheel, returns true if A is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsAPressed();
    /// <summary> Mapping B button to the wheel, returns true if B is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsBPressed();

    /// <summary> Mapping DPadUp button to the wheel, returns true if DPadUp is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsUpPressed();
    /// <summary> Mapping DPadRight button to the wheel, returns true if DPadRight is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsRightPressed();
    /// <summary> Mapping DPadLeft button to the wheel, returns true if DPadLeft is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsLeftPressed();
    /// <summary> Mapping DPadDown button to the wheel, returns true if DPadDown is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsDownPressed();

    /// <summary> Mapping Menu button to the wheel, returns true if Menu is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsMenuPressed();
    /// <summary> Mapping View button to the wheel, returns true if View is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsViewPressed();

    /// <summary> Returns true if the device is a wheel type, even if it isn't plugged in </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsWheelConnected();
    /// <summary> Returns true if the device is a pedals type with a brake </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsBrakeConnected();
    /// <summary> Returns true if the device is a pedals type with a throttle </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsThrottleConnected();
    /// <summary> Returns true if the device is a pedals type with a clutch </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsClutchConnected();
    /// <summary> Returns true if the device is a pedals type with a handbrake </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsHandbrakeConnected();

    /// <summary> Get the brake pedal value form 0 to 1 only if IsBrakeConnected is true, and IsWheelConnected is false</summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetBrakeValue();
    /// <summary> Get the throttle pedal value form 0 to 1 only if IsThrottleConnected is true, and IsWheelConnected is false</summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetThrottleValue();
    /// <summary> Get the clutch pedal value form 0 to 1 only if isClutchConnected is true, and IsWheelConnected is false</summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetClutchValue();
    /// <summary> Get the handbrake value form 0 to 1 only if IsHandbrakeConnected is true, and IsWheelConnected is false </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetHandbrakeValue();

    /// <summary> Mapping LeftPaddle button to the wheel, returns true if LeftPaddle is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsLeftPaddlePressed();
    /// <summary> Mapping RightPaddle button to the wheel, returns true if RightPaddle is Pressed </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsRightPaddlePressed();

    /// <summary> Get to rotation angle (-1.0 to 1.0) as a fraction of the physical MaximumRotationAngle </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetRotationAngle();
    /// <summary> Get the maximum wheel rotation angle supported by the physical device in degrees </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern uint GetRotationAngleMaximum();

    /// <summary> Get the shifter gear. GetShifterGear returns zero when the shifter is in neutral. When in reverse, GetShifterGear returns the value returned by GetShifterMaxGear, otherwise, positive gear numbers indicate an upward gear position. </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern byte GetShifterGear();
    /// <summary> Get the maximum gear value supported by the shift pattern, which is returned by GetShifterGear for reverse </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern byte GetShifterMaxGear();

    /// <summary> Returns true if the device is plugged in and powered </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsPowered();
    /// <summary> Get the battery level from 0 to 1, or -1 if the wheel is unplugged </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern float GetPowerLevel();

    /// <summary> Returns the number of supported motors, between 0 and 4 </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern byte GetVibrationMotorCount();
    /// <summary> Get the software control of the visration motors. If the value returned is false no vibration will ever be sent to the wheel </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsVibrationMotorEquationControlled();

    /// <summary> Get if the current hardware supports forces </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern bool IsForceFeedbackSupported();
}
