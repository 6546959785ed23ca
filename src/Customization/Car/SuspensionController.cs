/*
 * Owns the front and rear axle settings for the Wheel components beneath this object, and sends
 * each wheel to the axle chosen by its wheelPosition. The wheel list is found lazily and dropped
 * on enable or whenever children change, so newly added wheels are picked up. SetupWheelsAndTires
 * does nothing until an outside caller assigns tireSource. Load and Save set each axle's isFront
 * flag and pass this controller's ID to both axles before delegating, so the two axles write under
 * distinct key prefixes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Customization.Car
{
    [ExecuteInEditMode]
    public class SuspensionController : MonoBehaviour, ILoadSavePreffsController
    {
        #region Private vars
        /// <summary>
        /// A null or empty list makes the wheels getter scan the children again.
        /// </summary>
        List<Wheel> m_wheels;
        #endregion

        #region Public Properties
        [NonSerialized]
        public TireSource tireSource; 

        public int numberOfIterations = 4;
        public float iterationsWeights = 0.5f;

        public AxisSuspensionSettings frontAxis = new AxisSuspensionSettings();
        public AxisSuspensionSettings rearAxis = new AxisSuspensionSettings();

        public float defaultCamber = 8;

        [SerializeField]
        public ID_SelectionController MyID = new ID_SelectionController();

        #endregion

        #region Setter & Getters


        /// <summary>
        /// An empty result also triggers a rescan, so a rig with no Wheel children searches on
        /// every access.
        /// </summary>
        public List<Wheel> wheels
        {
            get
            {
                if (m_wheels == null || m_wheels.Count == 0)
                {
                    m_wheels = new List<Wheel>();
                    m_wheels.AddRange(GetComponentsInChildren<Wheel>());
                }
                return m_wheels;
            }
            
        }
        #endregion




        void OnTransformChildrenChanged()
        {

            m_wheels = null;
        }
        void OnEnable()
        {

            OnTransformChildrenChanged();
        }


        /// <summary>
        /// The tire source is handed to each wheel before SetupWheel, because Wheel.Setup returns
        /// early while its tireSource is null.
        /// </summary>
        public void SetupWheelsAndTires()
        {
            if (tireSource != null)
            {

                foreach (Wheel w in wheels)
                {

                    w.tireSource = tireSource;

                    if (w.frontAxis)
                    {
                        frontAxis.SetupWheel(w);
                    }
                    else
                    {
                        rearAxis.SetupWheel(w);
                    }

                }
            }
        }



        #region Public Methods
        public void SetDefaults()
        {
            frontAxis.SetDefaults();
            rearAxis.SetDefaults();

        }

        public void Load(PreffsController preffsController)
        {
            frontAxis.isFront = true;
            rearAxis.isFront = false;

            frontAxis.MyID.OverwriteOld(MyID);
            rearAxis.MyID.OverwriteOld(MyID);
            rearAxis.MyID = MyID;

            if (preffsController != null)
            {
                frontAxis.Load(preffsController);
                rearAxis.Load(preffsController);
            }
        }

        /// <summary>
        /// Unlike Load, this does not check preffsController for null before passing it to the
        /// axles.
        /// </summary>
        public void Save(PreffsController preffsController)
        {
            frontAxis.isFront = true;
            rearAxis.isFront = false;

            frontAxis.MyID.OverwriteOld(MyID);
            rearAxis.MyID.OverwriteOld(MyID);

            frontAxis.Save(preffsController);
            rearAxis.Save(preffsController);

        }
        #endregion


    }


}
