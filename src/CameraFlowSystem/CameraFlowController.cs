/*
 * Drives the main camera dolly through a queue of CameraFlow moves in LateUpdate. Each flow, in
 * queue order, blends the dolly's target, up vector, position and rotation toward its own dolly,
 * so later flows start from where earlier ones left it. Once a flow's time passes 1, it becomes
 * the base and older flows are dropped.
 */
namespace CameraFlowSystem
{
    using HierarchyWindowExtension;
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(CameraDolly)), Icon("CameraFlowController.psd", typeof(CameraFlowController), 1)]
    public class CameraFlowController : SingletonBehaviour<CameraFlowController>
    {
        private CameraDolly _cameraDolly;
        public AnimationCurve lerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [HideInInspector]
        public List<CameraFlow> cameraFlows = new List<CameraFlow>();
        public float defaultSpeed = 0.5f;
        public CameraDolly startCameraDolly;

        /// <summary>
        /// A negative speed means defaultSpeed. A tweening dolly also queues its tweenEnd at speed
        /// divided by timeLength, for example 0.5 / 5 = 0.1, and this recurses if that end dolly
        /// also tweens.
        /// </summary>
        public void AtachNew(CameraDolly cameraDoll, float speed = -1)
        {
            if (speed < 0f)
            {
                speed = this.defaultSpeed;
            }
            this.cameraFlows.Add(new CameraFlow(cameraDoll, speed));
            if (cameraDoll.useTweener)
            {
                this.AtachNew(cameraDoll.cameraDollyTweenerProperties.tweenEnd, speed / cameraDoll.cameraDollyTweenerProperties.timeLength);
            }
        }

        /// <summary>
        /// Time 10 lies past the end of the curve, so the blend clamps to 1 and the camera jumps to
        /// the dolly. The speed argument is ignored, and a tween leg runs at 1 / timeLength.
        /// LateUpdate applies the jump at once.
        /// </summary>
        public void AtachNewAndQuickTween(CameraDolly _cameraDolly, float speed = -1)
        {
            CameraFlow item = new CameraFlow(_cameraDolly, this.defaultSpeed) {
                time = 10f
            };
            this.cameraFlows.Add(item);
            speed = 1f;
            if (_cameraDolly.useTweener)
            {
                this.AtachNew(_cameraDolly.cameraDollyTweenerProperties.tweenEnd, speed / _cameraDolly.cameraDollyTweenerProperties.timeLength);
            }
            this.LateUpdate();
        }

        private void Awake()
        {
            this.cameraFlows = new List<CameraFlow>(20);
            if (this._cameraDolly == null)
            {
                this._cameraDolly = base.GetComponent<CameraDolly>();
            }
            if (this._cameraDolly == null)
            {
                Debux.LogError("Camera Doll Missing WTF");
            }
            this._cameraDolly.mainCameraDolly = true;
            this._cameraDolly.CallUpdate();
            this.ClearQueue();
            if (this.startCameraDolly == null)
            {
                this.startCameraDolly = this._cameraDolly;
            }
            this.AtachNewAndQuickTween(this.startCameraDolly, -1f);
            base.transform.position = this.startCameraDolly.transform.position;
            base.transform.rotation = this.startCameraDolly.transform.rotation;
        }

        private void ClearQueue()
        {
            if (this.cameraFlows.Count > 1)
            {
                // Scans from the newest flow down to index 1 for the latest finished flow, then
                // removes everything before it. Example: times 2, 1.5, 0.3, 0 leave 1.5, 0.3, 0.
                for (int i = this.cameraFlows.Count - 1; i > 0; i--)
                {
                    if (this.cameraFlows[i].time > 1f)
                    {
                        this.cameraFlows.RemoveRange(0, i);
                        break;
                    }
                }
            }
        }

        private void ItarateQueue()
        {
            foreach (CameraFlow flow in this.cameraFlows)
            {
                CameraDollyProperties cameraDollProperties = flow.cameraDolly.cameraDollProperties;
                // With the factor 0.25, speed 0.5 takes 8 seconds to bring time from 0 to 1.
                flow.time += (flow.speed * Time.deltaTime) * 0.25f;
                float time = Mathf.Clamp01(this.lerpCurve.Evaluate(flow.time));
                this._cameraDolly.cameraDollProperties.LerpTarget(cameraDollProperties, time);
                this._cameraDolly.cameraDollProperties.LerpUp(cameraDollProperties, time);
                // Idle sway is added on top of the blend: a sine of up to 1/50 unit along up, and
                // Perlin drift of about 1/80 along right and forward, all on real time and
                // unaffected by time scale.
                this._cameraDolly.transform.position = ((((CameraDollyProperties.LerpCurvePosition(this._cameraDolly.cameraDollProperties, cameraDollProperties, time) + (this._cameraDolly.transform.up * (Mathf.Sin(Time.realtimeSinceStartup / 2f) / 50f))) + (this._cameraDolly.transform.right * (Mathf.PerlinNoise(Time.realtimeSinceStartup / 4f, 0f) / 80f))) + (this._cameraDolly.transform.forward * (Mathf.PerlinNoise(0f, Time.realtimeSinceStartup / 4f) / 80f))));
                this._cameraDolly.transform.rotation = Quaternion.Slerp(this._cameraDolly.transform.rotation, flow.cameraDolly.transform.rotation, time);
            }
            this._cameraDolly.UpdateProperties();
        }

        private void LateUpdate()
        {
            this.ItarateQueue();
            this.ClearQueue();
        }
    }
}
