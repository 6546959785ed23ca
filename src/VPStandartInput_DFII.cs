using System;
using UnityEngine;
using VehiclePhysics;
/// <summary>
/// The car's input: every frame it reads the player's GamePad (steering, throttle, brake, clutch
/// and handbrake, gear up and down presses) and feeds DZVehicleController and the vehicle's
/// Input channel (steer 0, throttle 1, brake 2, handbrake 3, clutch 4; 10000 = 1). The gear
/// itself is written by DZVehicleController.
/// </summary>
public class VPStandartInput_DFII : MonoBehaviour
{
    public enum ThrottleAndBrakeMode
    {
        /// <summary>The throttle accelerates and the brake brakes; the gear buttons choose the gear.</summary>
        ThrottleAndBrake,
        /// <summary>Holding the brake at a standstill engages reverse, where the brake drives and the throttle brakes; the throttle at a standstill goes forward again.</summary>
        AutoForwardAndReverse,
        /// <summary>ThrottleAndBrake, as set up for a manual gearbox.</summary>
        DirectBraking,
        /// <summary>AutoForwardAndReverse, as set up for an automatic gearbox.</summary>
        Continuous
    }

    public ThrottleAndBrakeMode throttleAndBrakeMode = ThrottleAndBrakeMode.ThrottleAndBrake;

    [NonSerialized]
    public Gameplay.Player player;

    /// <summary>
    /// Throttle from outside the pad; the larger of it and the pedal is used.
    /// </summary>
    [NonSerialized]
    public float externalThrottle;

    /// <summary>
    /// Throttle of the last update, 0..1, negative while driving in reverse.
    /// </summary>
    public float throttleInput { get; private set; }

    /// <summary>
    /// Speed (m/s) under which the car counts as standing for AutoForwardAndReverse.
    /// </summary>
    private const float StandstillSpeed = 1f;
    private const float PedalPressed = 0.1f;

    private DZVehicleController _vehicle;
    private bool _gearsSwitched;
    private bool _handbrakeClutchSwitched;
    private int _joystickLayout;
    private int _keyboardLayout;
    private Torvivio.Controller.GamePad _eventsPad;

    private DZVehicleController vehicle
    {
        get
        {
            if (_vehicle == null)
            {
                _vehicle = GetComponent<DZVehicleController>();
            }
            return _vehicle;
        }
    }

    /// <summary>
    /// Turns on the player's vehicle maps of this joystick layout instead of the last one's.
    /// </summary>
    public void OnJoystickLayoutChanged(int layout)
    {
        SwitchLayout(Rewired.ControllerType.Joystick, _joystickLayout, layout);
        _joystickLayout = layout;
    }

    /// <summary>
    /// Turns on the player's vehicle maps of this keyboard layout instead of the last one's.
    /// </summary>
    public void OnKeyboardLayoutChanged(int layout)
    {
        SwitchLayout(Rewired.ControllerType.Keyboard, _keyboardLayout, layout);
        _keyboardLayout = layout;
    }

    private void SwitchLayout(Rewired.ControllerType controllerType, int oldLayout, int newLayout)
    {
        var maps = Rewired.ReInput.players.GetPlayer(player.input.OwnerID).controllers.maps;
        maps.SetMapsEnabled(false, controllerType, RewiredConsts.Category.Vehicle, oldLayout);
        maps.SetMapsEnabled(true, controllerType, RewiredConsts.Category.Vehicle, newLayout);
    }

    /// <summary>
    /// Switched: gear up shifts down and gear down shifts up.
    /// </summary>
    public void SwitchGears(bool switched)
    {
        _gearsSwitched = switched;
    }

    /// <summary>
    /// Switched: the clutch control pulls the handbrake and the handbrake button presses the
    /// clutch.
    /// </summary>
    public void SwitchHandbrakeClutch(bool switched)
    {
        _handbrakeClutchSwitched = switched;
    }

    /// <summary>
    /// Listens to the gear and time shift buttons of the player's pad, once, however often it is called.
    /// </summary>
    public void InitializeGamePadEvents()
    {
        RemoveGamePadEvents();
        _eventsPad = player.input;
        _eventsPad.Buttons.GearUp.AsObservable.Subscribe(OnGearUp);
        _eventsPad.Buttons.GearDown.AsObservable.Subscribe(OnGearDown);
        _eventsPad.Buttons.TimeShift.AsObservable.Subscribe(OnTimeShift);
    }

    private void RemoveGamePadEvents()
    {
        if (_eventsPad != null)
        {
            _eventsPad.Buttons.GearUp.AsObservable.Unsubscribe(OnGearUp);
            _eventsPad.Buttons.GearDown.AsObservable.Unsubscribe(OnGearDown);
            _eventsPad.Buttons.TimeShift.AsObservable.Unsubscribe(OnTimeShift);
            _eventsPad = null;
        }
    }

    private void OnGearUp(bool pressed)
    {
        if (pressed)
        {
            ShiftGear(_gearsSwitched ? -1 : 1);
        }
    }

    private void OnGearDown(bool pressed)
    {
        if (pressed)
        {
            ShiftGear(_gearsSwitched ? 1 : -1);
        }
    }

    /// <summary>
    /// Each press switches the player's slow motion (TimeController slows time while it is on).
    /// </summary>
    private void OnTimeShift(bool pressed)
    {
        if (pressed)
        {
            player.states.Switch();
        }
    }

    /// <summary>
    /// The gear buttons shift only in the manual modes; below first come neutral, then reverse.
    /// </summary>
    private void ShiftGear(int step)
    {
        if (throttleAndBrakeMode == ThrottleAndBrakeMode.ThrottleAndBrake || throttleAndBrakeMode == ThrottleAndBrakeMode.DirectBraking)
        {
            vehicle.gearButtonValue = vehicle.gearButtonValue + step;
        }
    }

    /// <summary>
    /// Reads the pad and writes the vehicle's inputs.
    /// </summary>
    public void UpdateInput()
    {
        if (player == null)
        {
            return;
        }
        Torvivio.Controller.GamePad pad = player.input;
        float steer = Mathf.Clamp(pad.Axis.Steering.State, -1f, 1f);
        float throttle = Mathf.Clamp01(pad.Axis.Throttle.State);
        float brake = Mathf.Clamp01(pad.Axis.Brake.State);
        float clutch = Mathf.Clamp01(pad.Axis.Clutch.State);
        bool handbrake = pad.Buttons.HandBreak.State;
        if (_handbrakeClutchSwitched)
        {
            bool clutchControl = clutch >= 0.5f;
            clutch = handbrake ? 1f : 0f;
            handbrake = clutchControl;
        }

        bool reverse = false;
        if (throttleAndBrakeMode == ThrottleAndBrakeMode.AutoForwardAndReverse || throttleAndBrakeMode == ThrottleAndBrakeMode.Continuous)
        {
            reverse = UpdateAutoReverse(throttle, brake);
            if (reverse)
            {
                float pedal = throttle;
                throttle = brake;
                brake = pedal;
            }
        }
        throttle = Mathf.Max(throttle, externalThrottle);
        throttleInput = reverse ? -throttle : throttle;

        // gasReference is the throttle while DZVehicleController lets the car be driven, else 0.
        vehicle.overalStearingValue = steer;
        vehicle.gasJoy = vehicle.gasReference;
        vehicle.handbrakeButtonValue = handbrake;

        int[] input = vehicle.data.Get(Channel.Input);
        input[0] = ToFixed(steer);
        input[1] = ToFixed(Mathf.Abs(vehicle.overalGasValue));
        input[2] = ToFixed(brake);
        input[3] = vehicle.overalHandbrakeValue ? 10000 : 0;
        input[4] = ToFixed(clutch);
    }

    /// <summary>
    /// Engages reverse when only the brake is held at a standstill (or rolling back), and leaves
    /// it when only the throttle is held at a standstill (or rolling forward).
    /// </summary>
    private bool UpdateAutoReverse(float throttle, float brake)
    {
        float speed = vehicle.data.Get(Channel.Vehicle)[0] / 1000f;
        if (!vehicle.reverseGearPressed)
        {
            if (brake > PedalPressed && throttle < PedalPressed && speed < StandstillSpeed)
            {
                vehicle.reverseGearPressed = true;
            }
        }
        else if (throttle > PedalPressed && brake < PedalPressed && speed > -StandstillSpeed)
        {
            vehicle.reverseGearPressed = false;
        }
        return vehicle.reverseGearPressed;
    }

    private static int ToFixed(float value)
    {
        return Mathf.RoundToInt(value * 10000f);
    }

    private void Update()
    {
        UpdateInput();
    }

    private void OnDestroy()
    {
        RemoveGamePadEvents();
    }
}
