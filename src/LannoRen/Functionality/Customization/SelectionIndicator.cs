/*
 * Keeps a UI icon over a 3D point and fades it by a visibility test. Each Update places the icon
 * at the screen position of its Anchor3d, or failing that its Transform anchor, through the main
 * camera. It then eases one value toward 1 when visible and toward 0.5 when not, and uses that
 * value for both alpha and scale.
 */
namespace LannoRen.Functionality.Customization
{
    using global::Customization;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectionIndicator : MonoBehaviour
    {
        /// <summary>
        /// Used as both the alpha and the uniform scale of the icon.
        /// </summary>
        [SerializeField]
        private float lerpedVisible;
        [NonSerialized]
        public IMove targetController;
        private Image m_Image;
        private RectTransform m_recTransform;
        [SerializeField]
        private Anchor3d m_Anchor;
        [SerializeField]
        private Transform m_TransformAnchor;
        public Func<bool> visibleFunction;

        /// <summary>
        /// Clears the cached RectTransform so the next read fetches it again after reparenting.
        /// </summary>
        protected void OnTransformParentChanged()
        {
            this.m_recTransform = null;
        }

        private void Update()
        {
            this.UpdatePosition();
            // With no visibleFunction, the icon keeps its last alpha and scale but still follows
            // its anchor.
            if (this.visibleFunction != null)
            {
                bool visible = this.visibleFunction();
                // Eases by deltaTime·20 of the gap each frame. At 60 fps that is a third of the
                // gap, so going from 0.5 toward 1 reaches about 0.667 after one frame.
                this.lerpedVisible = Mathf.Lerp(this.lerpedVisible, visible ? 1f : 0.5f, Time.deltaTime * 20f);
                this.image.color = new Color(1f, 1f, 1f, this.lerpedVisible);
                this.rectTransform.localScale = Vector3.one * this.lerpedVisible;
            }
        }

        private void UpdatePosition()
        {
            // Anchor3d wins when both anchors are set.
            if (this.anchor != null)
            {
                Vector3 worldPosition = this.anchor.transform.position;
                Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
                this.rectTransform.position = screenPoint;
            }
            else if (this.transformAnchor != null)
            {
                Vector3 position = this.transformAnchor.position;
                Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
                this.rectTransform.position = screenPoint;
            }
        }

        private Image image
        {
            get
            {
                return this.m_Image = (this.m_Image == null) ? base.GetComponent<Image>() : this.m_Image;
            }
        }

        private RectTransform rectTransform
        {
            get
            {
                return this.m_recTransform = (this.m_recTransform == null) ? base.GetComponent<RectTransform>() : this.m_recTransform;
            }
        }

        public Anchor3d anchor
        {
            get
            {
                return this.m_Anchor;
            }
            // The anchor setters reposition the icon at once instead of waiting for the next
            // Update.
            set
            {
                this.m_Anchor = value;
                this.UpdatePosition();
            }
        }

        public Transform transformAnchor
        {
            get
            {
                return this.m_TransformAnchor;
            }
            set
            {
                this.m_TransformAnchor = value;
                this.UpdatePosition();
            }
        }
    }
}
