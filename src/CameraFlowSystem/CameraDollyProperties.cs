/*
 * Stores a viewpoint's position, look target and up vector, reading linked transforms when they
 * exist and stored vectors otherwise. The static curve blend moves between two viewpoints along an
 * arc around their targets rather than a straight line.
 */
namespace CameraFlowSystem
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CameraDollyProperties
    {
        public Vector3 target;
        private Vector3 _position;
        public Transform transform;
        public Transform targetTransform;
        public Vector3 vectorUp = Vector3.up;

        /// <summary>
        /// Copies target, vectorUp and transform only; targetTransform and the stored _position
        /// keep their defaults.
        /// </summary>
        public CameraDollyProperties(CameraDollyProperties other)
        {
            this.target = other.target;
            this.vectorUp = other.vectorUp;
            this.transform = other.transform;
        }

        public void LerpTarget(CameraDollyProperties properties, float time)
        {
            this.target = Vector3.Lerp(this.targetPosition, properties.targetPosition, time);
        }

        public void LerpUp(CameraDollyProperties properties, float time)
        {
            this.vectorUp = Vector3.Lerp(this.vectorUp, properties.vectorUp, time);
        }

        /// <summary>
        /// The weight between the straight path and the arc is the distance between the two target
        /// offsets, clamped to 1. Example: offsets (0,0,5) and (5,0,0) at time 0.5 differ by about
        /// 7.07, so only the arc is used; the offset turns 45 degrees, keeps length 5, and sits on
        /// the midpoint of the two targets. Equal offsets give weight 0, which is a plain lerp.
        /// </summary>
        public static Vector3 LerpCurvePosition(CameraDollyProperties a, CameraDollyProperties b, float time)
        {
            Vector3 straightPosition = Vector3.Lerp(a.position, b.position, time);
            Vector3 fromOffset = a.position - a.targetPosition;
            Vector3 toOffset = b.position - b.targetPosition;
            Quaternion offsetRotation = Quaternion.FromToRotation(fromOffset.normalized, toOffset.normalized);
            Vector3 arcPosition = ((Quaternion.Slerp(Quaternion.identity, offsetRotation, time) * fromOffset.normalized) * Mathf.Lerp(fromOffset.magnitude, toOffset.magnitude, time)) + Vector3.Lerp(a.targetPosition, b.targetPosition, time);
            return Vector3.Lerp(straightPosition, arcPosition, Mathf.Clamp01((fromOffset - toOffset).magnitude));
        }

        public CameraDollyProperties()
        {
        }

        public Vector3 targetPosition
        {
            get
            {
                return ((this.targetTransform != null) ? this.targetTransform.position : this.target);
            }
        }

        public Vector3 positionFromTarget
        {
            get
            {
                return (this.position - this.targetPosition);
            }
        }

        public Vector3 position
        {
            get
            {
                return ((this.transform != null) ? this.transform.position : this._position);
            }
            set
            {
                if (this.transform == null)
                {
                    this._position = value;
                }
                else
                {
                    this.transform.position = value;
                }
            }
        }
    }
}
