/*
 * Shows and edits a car's performance setup. CarSpecComponents turns the selected performance
 * item's engine data into displayed power, torque, rev limit and mass, using a torque curve
 * rebuilt from the vehicle controller's engine settings. PerformacePanel owns the sub-panels for
 * car spec, gear ratios, differential ratio and steering range, and each sub-panel's activation
 * binds its slider to the matching value on the transmission controller. Input comes from a
 * joystick or wheel axis with previous/next buttons, or otherwise from pointer presses on the
 * sliders. Deactivation runs AutoLoad for an unowned performance item and saves the customization
 * root.
 */
namespace LannoRen.Functionality.Customization
{
    using LannoRen.Layout;
    using AILocalization;
    using global::Customization;
    using global::Customization.Car;
    using System;
    using UnityEngine;

    [Serializable]
    public class CarSpecComponents
    {
        public Localization localization;
        [SerializeField]
        public LocalizedText label;
        [SerializeField]
        public FloatText maxPower_KW;
        [SerializeField]
        public FloatText maxPower_HP;
        [SerializeField]
        public FloatText maxTorque_Nm;
        [SerializeField]
        public FloatText revLimiter_Rmp;
        [SerializeField]
        public FloatText mass_kg;

        /// <summary>
        /// Net power in horsepower at the item's rpmToPower. Curve torque minus friction torque,
        /// times rpm, times 2π/60 gives watts; ×0.001 gives kW and ×1.34 gives hp. For example, 280
        /// N·m net at 6000 rpm gives 175,929 W, which is 175.9 kW or about 235.7 hp.
        /// </summary>
        public static float GetHP(CarPerformanceItem item)
        {
            VPVehicleController physicPrefab = item.physicPrefab;
            float rpmToPower = item.rpmToPower;
            // 2π/60, which turns revolutions per minute into radians per second.
            double rpmToRadPerSec = 0.10471975511965977;
            double powerKW = ((GetMaxPowerTorque(rpmToPower, physicPrefab) - GetFrictionTorque(rpmToPower, physicPrefab)) * rpmToPower) * rpmToRadPerSec;
            powerKW *= 0.001f;
            return (float) (powerKW * 1.34f);
        }

        /// <summary>
        /// Does nothing when the language is empty, the car is null, or the localization has no
        /// collection for the language. In those cases the displayed figures keep their previous
        /// values until Translate or a new selection calls this again.
        /// </summary>
        public void Fill(CarCustomization carCustomization, string language)
        {
            if (!string.IsNullOrEmpty(language) && (carCustomization != null))
            {
                TranslationCollection collection = this.localization.FindTranslationCollection(language);
                if (collection != null)
                {
                    IItemCore templateItem = carCustomization.performanceSelectionController.currentTemplateItem;
                    // The term name is lowercased to look up the translation, and the result is
                    // uppercased for the label.
                    string performanceName = collection.Translate(templateItem.itemCore.itemName.termName.ToLower()).ToUpper();
                    VPVehicleController physicPrefab = carCustomization.performanceSelectionController.currentTemplateItem.physicPrefab;
                    float rpmToTorque = carCustomization.performanceSelectionController.currentTemplateItem.rpmToTorque;
                    float rpmToPower = carCustomization.performanceSelectionController.currentTemplateItem.rpmToPower;
                    double rpmToRadPerSec = 0.10471975511965977;
                    double powerKW = ((GetMaxPowerTorque(rpmToPower, physicPrefab) - GetFrictionTorque(rpmToPower, physicPrefab)) * rpmToPower) * rpmToRadPerSec;
                    powerKW *= 0.001f;
                    double powerHP = powerKW * 1.34f;
                    // Net torque at rpmToTorque with full throttle, so friction is already
                    // subtracted.
                    float torque = CalculateTorque(rpmToTorque, 1f, physicPrefab);
                    this.label.text = carCustomization.monoItem.itemCore.itemName.termName.ToUpper() + " – " + performanceName.ToUpper();
                    // Power is shown as a magnitude, so a negative net value reads as positive.
                    this.maxPower_KW.Value = Mathf.Abs((float) powerKW);
                    this.maxPower_HP.Value = Mathf.Abs((float) powerHP);
                    this.maxTorque_Nm.Value = torque;
                    // Mass comes from the prefab's Rigidbody, not from the item.
                    this.mass_kg.Value = physicPrefab.GetComponent<Rigidbody>().mass;
                    this.revLimiter_Rmp.Value = physicPrefab.engine.rpmLimiterMax;
                }
            }
        }

        /// <summary>
        /// Reads the engine torque curve at |rpm| in pieces. Below the stall point it is zero. It
        /// then rises to friction plus idle torque at idleRpm, curves to friction plus peak torque
        /// at peakRpm, and falls to friction torque alone at maxRpm. The curve values include
        /// friction, so callers subtract GetFrictionTorque for net output. Negative results are
        /// clamped to 0.
        /// </summary>
        public static float GetMaxPowerTorque(float rpm, VPVehicleController data)
        {
            float torque;
            float absRpm = Mathf.Abs(rpm);
            if (absRpm < data.engine.idleRpm)
            {
                // The stall point is half of idleRpm scaled by stallBias. With idleRpm 800 and
                // stallBias 1 it is 400, so 300 rpm yields 0 and 600 rpm lands on the rising
                // curve.
                float stallRpm = (data.engine.idleRpm * 0.5f) * data.engine.stallBias;
                if (absRpm < stallRpm)
                {
                    torque = 0f;
                }
                else
                {
                    torque = CommonTools.TangentLerp(stallRpm, 0f, data.engine.idleRpm, GetFrictionTorque(data.engine.idleRpm, data) + data.engine.idleRpmTorque, 0f, data.engine.stallBias, absRpm);
                }
            }
            else if (absRpm < data.engine.peakRpm)
            {
                torque = CommonTools.TangentLerp(data.engine.idleRpm, GetFrictionTorque(data.engine.idleRpm, data) + data.engine.idleRpmTorque, data.engine.peakRpm, GetFrictionTorque(data.engine.peakRpm, data) + data.engine.peakRpmTorque, data.engine.idleRpmCurveBias, -data.engine.peakRpmCurveBias, absRpm);
            }
            else
            {
                torque = CommonTools.TangentLerp(data.engine.peakRpm, GetFrictionTorque(data.engine.peakRpm, data) + data.engine.peakRpmTorque, data.engine.maxRpm, GetFrictionTorque(data.engine.maxRpm, data), 0f, 1f, absRpm);
            }
            return ((torque <= 0f) ? 0f : torque);
        }

        /// <summary>
        /// Friction is a constant term plus ω times (rotationalFriction plus
        /// ω·viscousFriction·viscousFriction), with ω = |rpm|·2π/60. At 3000 rpm, ω is about 314.2
        /// rad/s.
        /// </summary>
        public static float GetFrictionTorque(float rpm, VPVehicleController data)
        {
            float angularVelocity = 0.10471976f * Mathf.Abs(rpm);
            return (data.engine.frictionTorque + (angularVelocity * (data.engine.rotationalFriction + ((angularVelocity * data.engine.viscousFriction) * data.engine.viscousFriction))));
        }

        /// <summary>
        /// Net torque is throttle times curve torque minus friction, so zero throttle gives minus
        /// the friction torque. Below idle, tested here on the signed rpm, a stall-capable engine
        /// whose curve torque is under friction delivers none and adds stalledFrictionTorque. An
        /// engine that cannot stall uses its idle torque instead.
        /// </summary>
        public static float CalculateTorque(float rpm, float throttle, VPVehicleController data)
        {
            float maxPowerTorque = GetMaxPowerTorque(rpm, data);
            float frictionTorque = GetFrictionTorque(rpm, data);
            if (rpm < data.engine.idleRpm)
            {
                if (data.engine.canStall)
                {
                    if (maxPowerTorque < frictionTorque)
                    {
                        maxPowerTorque = 0f;
                        frictionTorque += data.engine.stalledFrictionTorque;
                    }
                }
                else
                {
                    maxPowerTorque = GetMaxPowerTorque(data.engine.idleRpm, data);
                }
            }
            return ((throttle * maxPowerTorque) - frictionTorque);
        }
    }

    /// <summary>
    /// Sub-panel callbacks are reassigned on each OnActivate. Spec figures stay empty until
    /// Translate has supplied a language.
    /// </summary>
    public class PerformacePanel : PlayerPanel, ITranslate
    {
        public CarSpecComponents carSpecComponents = new CarSpecComponents();
        [Header("Car Spec")]
        [SerializeField]
        private Panel m_CarSpecPanel;
        [SerializeField]
        private ChooseItemPanel m_CarSpecChooser;
        [SerializeField]
        private BuyItemPanel m_CarSpecBuyItemPanel;
        /// <summary>
        /// Index of the gear slider that takes input. Only this slider reacts to axis deltas and is
        /// drawn white.
        /// </summary>
        private int currentGearRatio;
        /// <summary>
        /// Guards the one-time adding of click listeners to gear sliders in touch mode.
        /// </summary>
        private bool gearTouchListenersAdded;
        [NonSerialized]
        private string lastLanguageName = string.Empty;
        [Header("Gear Box"), SerializeField]
        private Transform m_GearBoxParent;
        /// <summary>
        /// Filled by gearBoxSliders on first read, with inactive children included, in hierarchy
        /// order.
        /// </summary>
        private SimpleSlider[] _gearBosSliders;
        [Header("Differential"), SerializeField]
        private SimpleSlider m_DifferentialSlider;
        [Header("Steering"), SerializeField]
        private SimpleSlider m_SteeringRangeSlider;
        [Rewired.ActionIdProperty(typeof(RewiredConsts.Action)), Header("Inputs"), SerializeField]
        private int PreviousActionID;
        [SerializeField, Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
        private int NextActionID;
        [Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
        public int verticalInput;
        [Rewired.ActionIdProperty(typeof(RewiredConsts.Action))]
        public int resetInput;
        /// <summary>
        /// Found among the parents on awake. Its camera is blocked while this panel is active.
        /// </summary>
        private CameraSteer _cameraSteer;
        [Header("Panels"), SerializeField]
        private Panel m_GearRatiosPanel;
        [SerializeField]
        private Panel m_DifferentialRatioPanel;
        [SerializeField]
        private Panel m_SteeringRangePanel;

        /// <summary>
        /// Resets only what the open sub-panels edit. Car spec goes back to the default performance
        /// item; each other sub-panel calls the transmission controller's reset for its value. The
        /// sliders are then reloaded so they show the reset numbers.
        /// </summary>
        [SmartEventBinding]
        private void ResetValues()
        {
            if (this.m_CarSpecPanel.IsActivated)
            {
                this.carCustomization.performanceSelectionController.Select(SelectionTravel.Default);
            }
            if (this.m_DifferentialRatioPanel.IsActivated)
            {
                this.performaceDetailsController.ResetDifferentailRatio();
            }
            if (this.m_GearRatiosPanel.IsActivated)
            {
                this.performaceDetailsController.ResetGearRatios();
            }
            if (this.m_SteeringRangePanel.IsActivated)
            {
                this.performaceDetailsController.ResetSteeringAngle();
            }
            // ReadValues keeps a single OnCarSpecsSelected subscription, which OnDeactivate removes.
            this.ReadValues();
        }

        /// <summary>
        /// Copies the transmission controller's current values into the sliders, setting each range
        /// before its value: differential 0.5–6, gear ratios 0.5–5, steering 30–90. Gear sliders at
        /// or past gearsCount are hidden; with 6 sliders and 4 gears, indices 4 and 5 are turned
        /// off.
        /// </summary>
        private void ReadValues()
        {
            this.m_DifferentialSlider.maxValue = 6f;
            this.m_DifferentialSlider.minValue = 0.5f;
            this.m_DifferentialSlider.value = this.performaceDetailsController.modifiedDifferentialRatio;
            for (int i = 0; i < this.gearBoxSliders.Length; i++)
            {
                if (i < this.performaceDetailsController.gearsCount)
                {
                    this.gearBoxSliders[i].gameObject.SetActive(true);
                    this.gearBoxSliders[i].maxValue = 5f;
                    this.gearBoxSliders[i].minValue = 0.5f;
                    this.gearBoxSliders[i].value = this.performaceDetailsController.modifiedRatios[i];
                }
                else
                {
                    this.gearBoxSliders[i].gameObject.SetActive(false);
                }
            }
            this.m_SteeringRangeSlider.maxValue = 90f;
            this.m_SteeringRangeSlider.minValue = 30f;
            this.m_SteeringRangeSlider.value = this.performaceDetailsController.steeringAngle;
            this.m_CarSpecChooser.moveController = this.carCustomization.performanceSelectionController;
            this.m_CarSpecChooser.onSelect -= new Action<object>(this.OnCarSpecsSelected);
            this.m_CarSpecChooser.onSelect += new Action<object>(this.OnCarSpecsSelected);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            this._cameraSteer = base.GetComponentInParent<CameraSteer>();
        }

        /// <summary>
        /// Reloads values, then assigns rather than adds each sub-panel's activate and deactivate
        /// callbacks, so repeated activations replace them instead of stacking.
        /// </summary>
        protected override void OnActivate(bool instant = true)
        {
            base.OnActivate(instant);
            this.ReadValues();
            this.m_GearRatiosPanel.onActivateCalled = new Action<bool>(this.OnGearRatiosActivate);
            this.m_GearRatiosPanel.onDeactivateCalled = new Action<bool>(this.OnGearRatiosDeactivate);
            this.m_DifferentialRatioPanel.onActivateCalled = new Action<bool>(this.OnDifferentialGearRatiosActivate);
            this.m_DifferentialRatioPanel.onDeactivateCalled = new Action<bool>(this.OnDifferentialGearRatiosDeactivate);
            this.m_SteeringRangePanel.onActivateCalled = new Action<bool>(this.OnSteeringRangeActivate);
            this.m_SteeringRangePanel.onDeactivateCalled = new Action<bool>(this.OnSteeringRangeDeactivate);
            // Starts with every gear slider grey and with no axis input until the gear sub-panel
            // opens.
            this.OnGearRatiosDeactivate(instant);
            this.player.input.enabled = true;
            this._cameraSteer.blockCamera = true;
            // Opening the car spec sub-panel shows the buy panel for the current performance item,
            // deferred through AInvokeSkipFrame.
            this.m_CarSpecPanel.onActivateCalled = delegate (bool x) {
                InvokeExtensions.AInvokeSkipFrame(this, delegate {
                    ItemBuyUtility<CarPerformanceItem> itemUtility = new ItemBuyUtility<CarPerformanceItem>(base.player, base.player.carCustomizationInstance.performanceSelectionController.currentTemplateItem);
                    this.m_CarSpecBuyItemPanel.Activate<CarPerformanceItem>(itemUtility, false);
                });
            };
            // In touch mode, clicking a gear slider makes it the current gear and repaints every
            // fill.
            if (this.useSliderAsTouchPad && !this.gearTouchListenersAdded)
            {
                this.gearTouchListenersAdded = true;
                int index = 0;
                foreach (SimpleSlider slider in this.gearBoxSliders)
                {
                    // A per-iteration copy, so each listener keeps its own index.
                    int iLocal = index;
                    // Listeners are added once and kept for later activations.
                    slider.GetComponent<ExtButton>().onClick.AddListener(delegate {
                        this.currentGearRatio = iLocal;
                        for (int j = 0; j < this.gearBoxSliders.Length; j++)
                        {
                            this.gearBoxSliders[j].fillColor = (j != iLocal) ? Color.grey : Color.white;
                        }
                    });
                    index++;
                }
            }
        }

        /// <summary>
        /// Binds every gear slider so each writes into its own modifiedRatios slot. Delta input is
        /// blocked on all sliders except currentGearRatio. Axis input is attached only when a
        /// joystick or wheel is present.
        /// </summary>
        private void OnGearRatiosActivate(bool instant)
        {
            for (int i = 0; i < this.gearBoxSliders.Length; i++)
            {
                int iLocal = i;
                SimpleSlider slider = this.gearBoxSliders[i];
                if (!this.useSliderAsTouchPad)
                {
                    slider.deltaFunction = () => this.verticalInputValue;
                }
                slider.onChange = x => this.performaceDetailsController.modifiedRatios[iLocal] = x;
                slider.blockDeltaReaction = i != this.currentGearRatio;
                slider.fillColor = (i != this.currentGearRatio) ? Color.grey : Color.white;
            }
        }

        /// <summary>
        /// Greys all gear sliders and detaches axis input; the onChange bindings stay in place.
        /// </summary>
        private void OnGearRatiosDeactivate(bool instant)
        {
            foreach (SimpleSlider slider in this.gearBoxSliders)
            {
                slider.fillColor = Color.grey;
                slider.deltaFunction = null;
            }
        }

        /// <summary>
        /// The differential slider writes straight to modifiedDifferentialRatio. Its deactivate
        /// clears only the axis input, not the colour.
        /// </summary>
        private void OnDifferentialGearRatiosActivate(bool instant)
        {
            this.m_DifferentialSlider.fillColor = Color.white;
            this.m_DifferentialSlider.onChange = x => this.performaceDetailsController.modifiedDifferentialRatio = x;
            if (!this.useSliderAsTouchPad)
            {
                this.m_DifferentialSlider.deltaFunction = () => this.verticalInputValue;
            }
        }

        private void OnDifferentialGearRatiosDeactivate(bool instant)
        {
            this.m_DifferentialSlider.deltaFunction = null;
        }

        private void OnSteeringRangeActivate(bool instant)
        {
            this.m_SteeringRangeSlider.fillColor = Color.white;
            this.m_SteeringRangeSlider.onChange = x => this.performaceDetailsController.steeringAngle = x;
            if (!this.useSliderAsTouchPad)
            {
                // Steering takes five times the axis value per step, against once for the ratio
                // sliders.
                this.m_SteeringRangeSlider.deltaFunction = () => (this.verticalInputValue * 5f);
            }
        }

        private void OnSteeringRangeDeactivate(bool instant)
        {
            this.m_SteeringRangeSlider.deltaFunction = null;
        }

        /// <summary>
        /// On a new spec choice, this refills the figures and asks the parent GaragePanel to
        /// refresh its spec. It then reopens the buy panel for the item that is now current.
        /// </summary>
        private void OnCarSpecsSelected(object obj)
        {
            this.carSpecComponents.Fill(this.carCustomization, this.lastLanguageName);
            base.GetComponentInParent<GaragePanel>().UpdateCarSpec();
            ItemBuyUtility<CarPerformanceItem> itemUtility = new ItemBuyUtility<CarPerformanceItem>(base.player, base.player.carCustomizationInstance.performanceSelectionController.currentTemplateItem);
            this.m_CarSpecBuyItemPanel.Activate<CarPerformanceItem>(itemUtility, false);
        }

        /// <summary>
        /// Releases the camera and unsubscribes from the spec chooser. When the current performance
        /// item is not in the inventory, AutoLoad runs on the performance controller before the
        /// save.
        /// </summary>
        protected override void OnDeactivate(bool instant = true)
        {
            base.OnDeactivate(instant);
            this._cameraSteer.blockCamera = false;
            this.m_CarSpecChooser.onSelect -= new Action<object>(this.OnCarSpecsSelected);
            if ((base.player.carCustomizationInstance != null) && !base.player.inventory.InInventory(base.player.carCustomizationInstance.performanceSelectionController.currentTemplateItem))
            {
                base.player.carCustomizationInstance.performanceSelectionController.AutoLoad();
            }
            if (base.player.carCustomizationInstance != null)
            {
                base.player.customizationRoot.Save();
            }
        }

        /// <summary>
        /// Stores the language for later Fill calls, and refills now if a player is set.
        /// </summary>
        public void Translate(LocalizationController root)
        {
            this.lastLanguageName = root.language;
            if (base.player != null)
            {
                this.carSpecComponents.Fill(this.carCustomization, this.lastLanguageName);
            }
        }

        /// <summary>
        /// Built on the first read. Sliders added under the parent after that are not included.
        /// </summary>
        private SimpleSlider[] gearBoxSliders
        {
            get
            {
                if (this._gearBosSliders == null)
                {
                    this._gearBosSliders = this.m_GearBoxParent.GetComponentsInChildren<SimpleSlider>(true);
                }
                return this._gearBosSliders;
            }
        }

        private CarCustomization carCustomization
        {
            get
            {
                return base.player.carCustomizationInstance;
            }
        }

        private PerformaceDetailsController performaceDetailsController
        {
            get
            {
                return this.carCustomization.transmissionController;
            }
        }

        /// <summary>
        /// The UI vertical camera axis state, fed to sliders as their delta.
        /// </summary>
        private float verticalInputValue
        {
            get
            {
                return base.player.input.Axis.CameraUIVertical.State;
            }
        }

        /// <summary>
        /// True when there is no player, or when the player has neither a joystick nor a wheel.
        /// This chooses pointer or axis editing and is evaluated on every read, though touch
        /// listeners stay once they have been added.
        /// </summary>
        private bool useSliderAsTouchPad
        {
            get
            {
                bool useTouch = false;
                if (base.player != null)
                {
                    useTouch = !base.player.input.HasJoystick && !base.player.input.HasWheel;
                    return useTouch;
                }
                return true;
            }
        }

        /// <summary>
        /// Runs each frame while active. In touch mode, the pressed pointer sets the current gear
        /// slider and any other open sub-panel's slider. Otherwise, previous/next buttons move the
        /// current gear while the gear sub-panel is open. The reset button works in both modes.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (this.IsActivated)
            {
                if (this.useSliderAsTouchPad)
                {
                    if (this.m_GearRatiosPanel.IsActivated)
                    {
                        this.gearBoxSliders[this.currentGearRatio].SetUniformValueByPressPointerPosition();
                    }
                    if (this.m_DifferentialRatioPanel.IsActivated)
                    {
                        this.m_DifferentialSlider.SetUniformValueByPressPointerPosition();
                    }
                    if (this.m_SteeringRangePanel.IsActivated)
                    {
                        this.m_SteeringRangeSlider.SetUniformValueByPressPointerPosition();
                    }
                }
                else if (this.m_GearRatiosPanel.IsActivated)
                {
                    if (base.player.input.GetButtonDown(this.PreviousActionID))
                    {
                        // The old gear is locked and greyed before the index moves; the new one is
                        // unlocked and whitened afterwards.
                        this.gearBoxSliders[this.currentGearRatio].blockDeltaReaction = true;
                        this.gearBoxSliders[this.currentGearRatio].fillColor = Color.grey;
                        this.currentGearRatio--;
                        // FitInTab with gearsCount is applied before the index is used on the
                        // slider array.
                        this.currentGearRatio = this.currentGearRatio.FitInTab(this.performaceDetailsController.gearsCount);
                        this.gearBoxSliders[this.currentGearRatio].blockDeltaReaction = false;
                        this.gearBoxSliders[this.currentGearRatio].fillColor = Color.white;
                    }
                    if (base.player.input.GetButtonDown(this.NextActionID))
                    {
                        this.gearBoxSliders[this.currentGearRatio].blockDeltaReaction = true;
                        this.gearBoxSliders[this.currentGearRatio].fillColor = Color.grey;
                        this.currentGearRatio++;
                        this.currentGearRatio = this.currentGearRatio.FitInTab(this.performaceDetailsController.gearsCount);
                        this.gearBoxSliders[this.currentGearRatio].blockDeltaReaction = false;
                        this.gearBoxSliders[this.currentGearRatio].fillColor = Color.white;
                    }
                }
                if (base.player.input.GetButtonDown(this.resetInput))
                {
                    this.ResetValues();
                }
            }
        }
    }
}
