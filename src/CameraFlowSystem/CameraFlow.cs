/*
 * Holds one queued camera move: the dolly to blend toward, how fast the blend advances, and how
 * far along it is.
 */
namespace CameraFlowSystem
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CameraFlow
    {
        public CameraDolly cameraDolly;
        public float speed = 1f;
        public float time;

        public CameraFlow(CameraDolly cameraDolly, float speed)
        {
            this.speed = speed;
            this.time = 0f;
            this.cameraDolly = cameraDolly;
        }
    }
}
