/*
 * Finds a car's shadow objects and position helpers under a root transform by child name, caching
 * each lookup in a field. Each helper property returns one world coordinate: z for front and rear,
 * and x for left and right.
 */
namespace Customization.Car
{
    using UnityEngine;

    /// <summary>
    /// Because this is a struct, the caches live in whichever copy the getter runs on. A copy taken
    /// before a lookup repeats the search, and a getter called through a readonly field or a
    /// returned value keeps no cache.
    /// </summary>
    public struct ShadowGroup
    {
        public Transform transform;
        private Transform m_helperFront;
        private Transform m_helperLeft;
        private Transform m_helperRear;
        private Transform m_helperRight;
        private Transform m_shadowBody;
        private Transform m_shadowFL;
        private Transform m_shadowFR;
        private Transform m_shadowRL;
        private Transform m_shadowRR;

        public float helperFront
        {
            get
            {
                // Unity's null check also treats a destroyed transform as missing, so a destroyed
                // helper is searched for again.
                this.m_helperFront = (this.m_helperFront == null) ? AiTransformUtilities.FindChildInHierarhy(this.transform, "Helper Front") : this.m_helperFront;
                // The position is in world space, so this value moves with the car rather than
                // being relative to it.
                return this.m_helperFront.position.z;
            }
        }

        public float helperLeft
        {
            get
            {
                this.m_helperLeft = (this.m_helperLeft == null) ? AiTransformUtilities.FindChildInHierarhy(this.transform, "Helper Left") : this.m_helperLeft;
                return this.m_helperLeft.position.x;
            }
        }

        public float helperRear
        {
            get
            {
                this.m_helperRear = (this.m_helperRear == null) ? AiTransformUtilities.FindChildInHierarhy(this.transform, "Helper Rear") : this.m_helperRear;
                return this.m_helperRear.position.z;
            }
        }

        public float helperRight
        {
            get
            {
                this.m_helperRight = (this.m_helperRight == null) ? AiTransformUtilities.FindChildInHierarhy(this.transform, "Helper Right") : this.m_helperRight;
                return this.m_helperRight.position.x;
            }
        }

        public Transform shadowBody
        {
            get
            {
                // Each shadow getter combines the check, search and cache in one expression, and
                // searches for its name exactly as written.
                return ((this.m_shadowBody != null) ? this.m_shadowBody : (this.m_shadowBody = AiTransformUtilities.FindChildInHierarhy(this.transform, "Shadow")));
            }
        }

        public Transform shadowFL
        {
            get
            {
                return ((this.m_shadowFL != null) ? this.m_shadowFL : (this.m_shadowFL = AiTransformUtilities.FindChildInHierarhy(this.transform, "Shadow FL")));
            }
        }

        public Transform shadowFR
        {
            get
            {
                return ((this.m_shadowFR != null) ? this.m_shadowFR : (this.m_shadowFR = AiTransformUtilities.FindChildInHierarhy(this.transform, "Shadow FR")));
            }
        }

        public Transform shadowRL
        {
            get
            {
                return ((this.m_shadowRL != null) ? this.m_shadowRL : (this.m_shadowRL = AiTransformUtilities.FindChildInHierarhy(this.transform, "Shadow RL")));
            }
        }

        public Transform shadowRR
        {
            get
            {
                return ((this.m_shadowRR != null) ? this.m_shadowRR : (this.m_shadowRR = AiTransformUtilities.FindChildInHierarhy(this.transform, "Shadow RR")));
            }
        }
    }
}
