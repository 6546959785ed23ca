/*
 * Holds the wheel, tire and suspension parameters for one axle and hands them to Wheel objects,
 * which read the fields directly while building geometry. Several fields also have a "uniform"
 * form that converts to and from a fixed range through the Normalized and UnNormalized helpers.
 * Load and Save persist every field through a PreffsController under keys built from MyID plus
 * "_F" or "_R". Because of that suffix, isFront must be set before either call;
 * SuspensionController does this for its two axles.
 */
using UnityEngine;
using System;

namespace Customization.Car
{
    /// <summary>
    /// Serializable, so Unity stores an instance inline inside its owning component, as
    /// SuspensionController does with frontAxis and rearAxis.
    /// </summary>
    [Serializable]
    public class AxisSuspensionSettings
    {
        #region Public Properties

        /// <summary>
        /// The Range attributes only limit the inspector sliders. The uniform setters, SetDefaults
        /// and Load can write values outside them.
        /// </summary>
        [Range(0f, 20f), Header("Axis Geometry")]
        public float camber;
        [Range(-5f, 5f)]
        public float toe;
        [Range(0f, 20f)]
        public float caster;
        [Range(-90, 90f)]
        public float stearingAngle;
        /// <summary>
        /// Used by Wheel.SetupBrake as the brake's X rotation in degrees, with the sign flipped on
        /// left-hand wheels.
        /// </summary>
        public float brakeAngle;

        [Header("Offsets")]
        public float axisOffset;
        [Range(-0.1f, 0.3f)]
        public float wheelOffset;

        [Header("Suspension")]
        public float suspensionHeight;

        [Header("Stretching")]
        public bool stretching;

        /// <summary>
        /// Not serialized, so it starts false again after reload. Load and Save rely on the caller
        /// setting it first, because it picks the "_F" or "_R" key suffix.
        /// </summary>
        [NonSerialized]
        public bool isFront;

        [Header("Wheel Geometry")]
        public float diameter = 20;
        [Range(8, 15f)]
        public float width = 9;

        [Header("Rim Geometry")]
        [Range(14, 23f)]
        public float rimDiameter = 16f;

        [Header("Brake")]
        public float brakeSize = 50f;

        [Header("Tire Stretching")]
        public float tireStrecht = 1;

        /// <summary>
        /// Its string form is the prefix of every preference key written by Load and Save.
        /// </summary>
        [SerializeField]
        public ID_SelectionController MyID = new ID_SelectionController();
        #endregion


        #region Setters & Getters

        public float uniformCamber
        {
            get
            {
                return camber.Normalized(0, 20, true);
            }
            set
            {
                camber = value.UnNormalized(0, 20);
            }
        }

        public float uniformDiameter
        {
            get
            {
                return diameter.Normalized(16, 25, true);
            }
            set
            {
                diameter = value.UnNormalized(16, 25);
            }
        }

        public float uniformWidth
        {
            get
            {
                return width.Normalized(8, 15, true);
            }
            set
            {
                width = value.UnNormalized(8, 15);
            }
        }

        public float uniformRimDiameter
        {
            get
            {
                return rimDiameter.Normalized(14, 23, true);
            }
            set
            {
                rimDiameter = value.UnNormalized(14, 23);
            }
        }



        public float uniformWheelOffset
        {
            get
            {
                return wheelOffset.Normalized(-0.1f, 0.3f, true);
            }
            set
            {
                wheelOffset = value.UnNormalized(-0.1f, 0.3f);
            }
        }

        public float uniformSuspensionHeight
        {
            get
            {
                return suspensionHeight.Normalized(0.05f, 0.15f, true);
            }
            set
            {
                suspensionHeight = value.UnNormalized(0.05f, 0.15f);
            }
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// axis is assigned before Setup because Wheel.Setup returns at once when axis is null.
        /// </summary>
        public void SetupWheel(Wheel wheel)
        {
            wheel.axis = this;
            wheel.Setup();
        }

        /// <summary>
        /// stearingAngle, isFront and MyID are left unchanged. The values match the fallbacks that
        /// Load uses.
        /// </summary>
        public void SetDefaults()
        {
            camber = 0f;
            toe = 0f;
            caster = 0f;
            toe = 0f;

            diameter = 24f;
            width = 10f;
            rimDiameter = 18;
            brakeSize = 50;
            brakeAngle = -90f;

            axisOffset = 0f;
            wheelOffset = 0f;
            suspensionHeight = 0.1f;

            stretching = true;
            tireStrecht = 0.9f;

        }
        public void Load(PreffsController preffsController)
        {
            // For example, an ID string "car1" on the front axle gives keys such as
            // "car1_F_camber". Each key string here must match the one in Save character for
            // character, or a saved value reads back as its default.
            string id = MyID.ToString() + ((isFront) ? "_F" : "_R");

            camber = preffsController.Float.Get(id + "_camber", 0f);
            toe = preffsController.Float.Get(id + "_toe", 0f);
            caster = preffsController.Float.Get(id + "_caster", 0f);
            toe = preffsController.Float.Get(id + "_stearing angle", 0f);

            diameter = preffsController.Float.Get(id + "_diameter", 24f);
            width = preffsController.Float.Get(id + "_width", (isFront) ? 10 : 10);
            rimDiameter = preffsController.Float.Get(id + "_rimDiameter", 18);
            brakeSize = preffsController.Float.Get(id + "_brakeSize", 50);
            brakeAngle = preffsController.Float.Get(id + "_brakeAngle", -90f);

            axisOffset = preffsController.Float.Get(id + "_axisOffset", 0f);
            wheelOffset = preffsController.Float.Get(id + "_wheelOffset", 0f);
            suspensionHeight = preffsController.Float.Get(id + "_suspensiionHeight", 0.1f);

            stretching = preffsController.Bool.Get(id + "_stretching", true);
            tireStrecht = preffsController.Float.Get(id + "_tire stretch", 0.9f);
        }

        /// <summary>
        /// The key prefix is built exactly as in Load, so the two methods round-trip the same
        /// entries.
        /// </summary>
        public void Save(PreffsController preffsController)
        {
            string id = MyID.ToString() + ((isFront) ? "_F" : "_R");
            preffsController.Float.Set(id + "_camber", camber);
            preffsController.Float.Set(id + "_toe", toe);
            preffsController.Float.Set(id + "_caster", caster);
            preffsController.Float.Set(id + "_stearing angle", toe);

            preffsController.Float.Set(id + "_diameter", diameter);
            preffsController.Float.Set(id + "_width", width);
            preffsController.Float.Set(id + "_rimDiameter", rimDiameter);
            preffsController.Float.Set(id + "_brakeSize", brakeSize);
            preffsController.Float.Set(id + "_brakeAngle", brakeAngle);

            preffsController.Float.Set(id + "_axisOffset", axisOffset);
            preffsController.Float.Set(id + "_wheelOffset", wheelOffset);
            preffsController.Float.Set(id + "_suspensiionHeight", suspensionHeight);

            preffsController.Bool.Set(id + "_stretching", stretching);
            preffsController.Float.Set(id + "_tire stretch", tireStrecht);
        }


        #endregion
    }

}
