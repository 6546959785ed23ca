/*
 * Marks a viewpoint the camera can glide to, and keeps its position, look target and up vector in
 * CameraDollyProperties. On wake it points those properties at targetLink. When playing as a
 * dummy, it switches off its own Camera so that only the controller's camera renders. Attach hands
 * the dolly to the CameraFlowController singleton's queue at the default speed.
 */
namespace CameraFlowSystem
{
    using HierarchyWindowExtension;
    using System;
    using UnityEngine;

    [ExecuteInEditMode, Icon("CameraDolly.psd", typeof(CameraDolly), 2)]
    public class CameraDolly : MonoBehaviour
    {
        [NonSerialized]
        public bool mainCameraDolly;
        public bool dumnyCamera = true;
        public CameraDollyProperties cameraDollProperties = new CameraDollyProperties();
        public bool pickFovFromMainCamera = true;
        public Transform targetLink;
        public Transform upLink;
        public bool useTweener;
        public CameraDollyTweenerProperties cameraDollyTweenerProperties;

        private void Awake()
        {
            if (this.cameraDollProperties != null)
            {
                this.cameraDollProperties.targetTransform = this.targetLink;
            }
            // The _camera getter adds a Camera when none exists, so this creates one only when
            // playing with dumnyCamera set, and that component is disabled at once.
            if (Application.isPlaying && (this.dumnyCamera && (this._camera != null)))
            {
                this._camera.enabled = false;
            }
        }

        public void Attach()
        {
            SingletonBehaviour<CameraFlowController>.instance.AtachNew(this, -1f);
        }

        public void CallUpdate()
        {
            this.Update();
        }

        /// <summary>
        /// The controller calls this on its own dolly after each queue pass; upLink contributes a
        /// position, not a direction, to vectorUp.
        /// </summary>
        public void UpdateProperties()
        {
            if (this.targetLink != null)
            {
                this.cameraDollProperties.target = this.targetLink.position;
            }
            if (this.upLink != null)
            {
                this.cameraDollProperties.vectorUp = this.upLink.position;
            }
        }

        private void Update()
        {
            if (!Application.isPlaying && (this.cameraDollProperties.transform != base.transform))
            {
                this.cameraDollProperties.transform = base.transform;
            }
        }

        private Camera _camera
        {
            get
            {
                Camera component = base.gameObject.GetComponent<Camera>();
                if (component == null)
                {
                    base.gameObject.AddComponent<Camera>();
                    component = base.gameObject.GetComponent<Camera>();
                }
                return component;
            }
        }

        [Icon("Camera.psd", typeof(Camera), 10)]
        private class CameraIconController
        {
        }
    }
}
