/*
 * Makes a menu panel switch the scene camera: whenever this object is enabled or its Panel raises
 * onActivateCalled, the dolly looked up by CameraId is attached through AtachNew and
 * CameraFlash.flashLifht is set to 1.
 */
using UnityEngine;

namespace LannoRen.Functionality
{
    public class CameraSwitch : MonoBehaviour
    {
        public CameraFlowSystem.CameraDolly cameraDolly { get { return CameraFlowSystem.Functionality.SceneCameras.GetCamera(CameraId); } }
        public string CameraId;

        LannoRen.Layout.Panel panel { get { return GetComponent<LannoRen.Layout.Panel>(); } }

        private void Awake()
        {
            panel.onActivateCalled += OnActivate;
        }

        private void OnEnable()
        {
            OnActivate(false);
        }

        void OnActivate(bool instant)
        {
            CameraFlowSystem.CameraFlowController.instance.AtachNew(cameraDolly, -1f);
            CameraFlash.flashLifht = 1;
        }
    }
}
