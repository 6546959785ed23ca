/*
 * Draws a slider as a UI graphic, laid out horizontally or vertically inside the padded rect: a
 * filled track from the start up to the handle, a background track from the handle to the end, and
 * a handle quad on top. The position is kept as a normalized m_uniformValue and exposed through
 * value in the minValue..maxValue range. It moves through the value setter, through
 * SetUniformValueByPressPointerPosition reading a pointer held from OnPointerDown until
 * OnPointerUp, and through Update adding the output of an optional deltaFunction. Changes go out
 * through onChange and the optional floatText, and each marks the mesh for rebuild.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LannoRen;

namespace LannoRen.Layout
{
    [ExecuteInEditMode]
    public class SimpleSlider : MaskableGraphic, IPointerDownHandler, ISerializationCallbackReceiver, IPointerUpHandler
    {
        /// <summary>
        /// Changing minValue or maxValue neither re-clamps the stored position nor redraws; value
        /// just reads back against the new range.
        /// </summary>
        public float minValue
        {
            get { return m_minValue; }
            set { m_minValue = value; }
        }

        public float maxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; }
        }

        /// <summary>
        /// Normalized handle position; the range attribute limits it only in the inspector, and
        /// pointer input can store any value from 0 to 1.
        /// </summary>
        [RangeAttribute(0.005f, 0.995f)]
        public float m_uniformValue = 0.5f;

        [SerializeField]
        public FloatText floatText;

        /// <summary>
        /// Reads and writes go through the Normalized and UnNormalized extensions against minValue
        /// and maxValue. The setter first clamps to that range, then stores the result. It notifies
        /// onChange and floatText with the clamped value and redraws, even when the value is
        /// unchanged.
        /// </summary>
        public float value
        {
            get { return m_uniformValue.UnNormalized(minValue, maxValue); }
            set
            {
                float newWalue = Mathf.Clamp(value, minValue, maxValue);
                m_uniformValue = newWalue.Normalized(minValue, maxValue);
                if (onChange != null)
                    onChange(newWalue);

                if (floatText != null)
                    floatText.Value = newWalue;
                SetVerticesDirty();
            }
        }

        [SerializeField]
        private float m_minValue;
        [SerializeField]
        private float m_maxValue = 1;
        [SerializeField]
        private bool horizontal = true;
        [SerializeField]
        private float thikness = 2;

        /// <summary>
        /// Handle width and height; the fill and background stop half the handle's size along the
        /// track before and after its centre, and the handle sticks out half its size across the
        /// track on each side.
        /// </summary>
        [SerializeField]
        private Vector2 m_HandlerSize = Vector2.one;

        [SerializeField]
        private RectOffset m_Padding = new RectOffset();

        [SerializeField]
        private Color m_FillColor = Color.white;

        [SerializeField]
        private Color m_BackgroundColor = Color.grey;

        /// <summary>
        /// Write-only; setting it redraws the fill part at once.
        /// </summary>
        public Color fillColor
        {
            set
            {
                m_FillColor = value;
                SetVerticesDirty();
            }
        }

        protected SimpleSlider()
        {
            useLegacyMeshGeneration = false;
        }

        private Vector4 ComputeDrawingDimensions()
        {
            var paddingToVec = new Vector4(m_Padding.left, m_Padding.bottom, m_Padding.right, m_Padding.top);

            var sizeVecSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);

            var pixelAdjusted = GetPixelAdjustedRect();


            //Размеры внутренности текстуры квадрата графика с padding'ом
            int w = Mathf.RoundToInt(sizeVecSize.x);
            int h = Mathf.RoundToInt(sizeVecSize.y);


            Vector4 drawingBorders = new Vector4(
                paddingToVec.x / w,
                paddingToVec.y / h,
                (w - paddingToVec.z) / w,
                (h - paddingToVec.w) / h);

            drawingBorders = new Vector4(
               pixelAdjusted.x + pixelAdjusted.width * drawingBorders.x,
                pixelAdjusted.y + pixelAdjusted.height * drawingBorders.y,
                pixelAdjusted.x + pixelAdjusted.width * drawingBorders.z,
            pixelAdjusted.y + pixelAdjusted.height * drawingBorders.w);

            return drawingBorders;
        }

        public virtual void OnBeforeSerialize() { }
        public virtual void OnAfterDeserialize() { }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            Vector4 v = ComputeDrawingDimensions();
            Vector4 uvMin = Vector4.zero;

            toFill.Clear();

            if (horizontal)
            {
                // Scales thickness by the inner rect height over the drawing height. The two match
                // unless GetPixelAdjustedRect differs from the rect, so with an inner height of 40
                // and a drawing height of 20, a thickness of 2 becomes 1.
                float thikAdd = thikness * (rectTransform.rect.height - m_Padding.top - m_Padding.bottom) / (v.w - v.y);

                float left = v.x;
                float right = v.z;
                float down = v.y;
                float up = v.w;

                float centerY = (down + up) * 0.5f;

                // Handle centre along x, placed by m_uniformValue across the padded width; with
                // left 0, right 100, value 0.5 and a handle 1 wide, the fill ends at 49.5 and the
                // background starts at 50.5.
                float curHeight = Mathf.Lerp(left, right, m_uniformValue);

                // Vertices 0-3 form the fill quad, 4-7 the background quad and 8-11 the handle, so
                // the triangle indices below are fixed.
                toFill.AddVert(new Vector3(left, centerY - thikAdd / 2), m_FillColor, new Vector2(uvMin.x, uvMin.y));                     //0
                toFill.AddVert(new Vector3(left, centerY + thikAdd / 2), m_FillColor, new Vector2(uvMin.x, uvMin.w));                //1
                toFill.AddVert(new Vector3(curHeight - m_HandlerSize.x / 2, centerY + thikAdd / 2), m_FillColor, new Vector2(uvMin.z, uvMin.w));       //2
                toFill.AddVert(new Vector3(curHeight - m_HandlerSize.x / 2, centerY - thikAdd / 2), m_FillColor, new Vector2(uvMin.z, uvMin.y));       //3

                toFill.AddTriangle(0, 1, 2);
                toFill.AddTriangle(2, 3, 0);

                toFill.AddVert(new Vector3(curHeight + m_HandlerSize.x / 2, centerY - thikAdd / 2), m_BackgroundColor, new Vector2(uvMin.x, uvMin.y));                     //4
                toFill.AddVert(new Vector3(curHeight + m_HandlerSize.x / 2, centerY + thikAdd / 2), m_BackgroundColor, new Vector2(uvMin.x, uvMin.w));                //5
                toFill.AddVert(new Vector3(right, centerY + thikAdd / 2), m_BackgroundColor, new Vector2(uvMin.z, uvMin.w));       //6
                toFill.AddVert(new Vector3(right, centerY - thikAdd / 2), m_BackgroundColor, new Vector2(uvMin.z, uvMin.y));       //7

                toFill.AddTriangle(4, 5, 6);
                toFill.AddTriangle(6, 7, 4);

                // The handle uses the graphic's own color and extends half of m_HandlerSize.y
                // above and below the track.
                toFill.AddVert(new Vector3(curHeight - m_HandlerSize.x / 2, centerY - thikAdd / 2 - m_HandlerSize.y / 2), color, new Vector2(uvMin.x, uvMin.y));                     //8
                toFill.AddVert(new Vector3(curHeight - m_HandlerSize.x / 2, centerY + thikAdd / 2 + m_HandlerSize.y / 2), color, new Vector2(uvMin.x, uvMin.w));                //9
                toFill.AddVert(new Vector3(curHeight + m_HandlerSize.x / 2, centerY + thikAdd / 2 + m_HandlerSize.y / 2), color, new Vector2(uvMin.z, uvMin.w));       //10
                toFill.AddVert(new Vector3(curHeight + m_HandlerSize.x / 2, centerY - thikAdd / 2 - m_HandlerSize.y / 2), color, new Vector2(uvMin.z, uvMin.y));       //11

                toFill.AddTriangle(8, 9, 10);
                toFill.AddTriangle(10, 11, 8);
            }

            if (!horizontal)
            {
                // The vertical layout mirrors the horizontal one: thickness is scaled by width,
                // the handle moves from down to up, and the fill sits below it.
                float thikAdd = thikness * (rectTransform.rect.width - m_Padding.right - m_Padding.left) / (v.z - v.x);

                float left = v.x;
                float right = v.z;
                float down = v.y;
                float up = v.w;

                float centerY = (down + up) * 0.5f;
                float centerX = (left + right) * 0.5f;

                float curHeight = Mathf.Lerp(down, up, m_uniformValue);

                toFill.AddVert(new Vector3(centerX - thikAdd / 2, down), m_FillColor, new Vector2(uvMin.x, uvMin.y));                     //0
                toFill.AddVert(new Vector3(centerX + thikAdd / 2, down), m_FillColor, new Vector2(uvMin.x, uvMin.w));                //1
                toFill.AddVert(new Vector3(centerX + thikAdd / 2, curHeight - m_HandlerSize.y / 2), m_FillColor, new Vector2(uvMin.z, uvMin.w));       //2
                toFill.AddVert(new Vector3(centerX - thikAdd / 2, curHeight - m_HandlerSize.y / 2), m_FillColor, new Vector2(uvMin.z, uvMin.w));       //3

                toFill.AddTriangle(0, 1, 2);
                toFill.AddTriangle(2, 3, 0);

                toFill.AddVert(new Vector3(centerX - thikAdd / 2, curHeight + m_HandlerSize.y / 2), m_BackgroundColor, new Vector2(uvMin.x, uvMin.y));                     //4
                toFill.AddVert(new Vector3(centerX + thikAdd / 2, curHeight + m_HandlerSize.y / 2), m_BackgroundColor, new Vector2(uvMin.x, uvMin.y));                //5
                toFill.AddVert(new Vector3(centerX + thikAdd / 2, up), m_BackgroundColor, new Vector2(uvMin.z, uvMin.w));       //6
                toFill.AddVert(new Vector3(centerX - thikAdd / 2, up), m_BackgroundColor, new Vector2(uvMin.z, uvMin.w));       //7

                toFill.AddTriangle(4, 5, 6);
                toFill.AddTriangle(6, 7, 4);

                toFill.AddVert(new Vector3(centerX - thikAdd / 2 - m_HandlerSize.x / 2, curHeight - m_HandlerSize.y / 2), color, new Vector2(uvMin.x, uvMin.y));                     //8
                toFill.AddVert(new Vector3(centerX + thikAdd / 2 + m_HandlerSize.x / 2, curHeight - m_HandlerSize.y / 2), color, new Vector2(uvMin.x, uvMin.y));                //9
                toFill.AddVert(new Vector3(centerX + thikAdd / 2 + m_HandlerSize.x / 2, curHeight + m_HandlerSize.y / 2), color, new Vector2(uvMin.z, uvMin.w));       //10
                toFill.AddVert(new Vector3(centerX - thikAdd / 2 - m_HandlerSize.x / 2, curHeight + m_HandlerSize.y / 2), color, new Vector2(uvMin.z, uvMin.w));       //11

                toFill.AddTriangle(8, 9, 10);
                toFill.AddTriangle(10, 11, 8);
            }
        }

        public System.Func<float> deltaFunction;
        public bool blockDeltaReaction = false;

        private PointerEventData pointer;

        /// <summary>
        /// Converts the held pointer to a position along the slider: local point minus the start
        /// padding, divided by the inner length, plus the pivot. With width 200, pivot 0.5, no
        /// padding and a local x of -50 it gives -0.25 + 0.5 = 0.25. Returns -1 when no pointer is
        /// held or the screen point misses the rect's plane.
        /// </summary>
        public float pointerPosition
        {
            get 
            {
                if (pointer != null)
                {
                    Vector2 point = Vector2.zero;

                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, pointer.position, pointer.pressEventCamera, out point))
                    {

                        if (horizontal)
                        {
                            point.x -= m_Padding.left;
                            point.x /= (rectTransform.rect.width - m_Padding.horizontal);
                            point += rectTransform.pivot;
                            return point.x;
                        }
                        else
                        {
                            point.y -= m_Padding.bottom;
                            point.y /= (rectTransform.rect.height - m_Padding.vertical);
                            point += rectTransform.pivot;
                            return point.y;
                        }
                    }
                }
                return -1;
            }
        }

        public Action<float> onChange;

        /// <summary>
        /// Applies the pointer position only when it lies within 0..1. It redraws and notifies
        /// onChange and floatText with the unnormalized value only when the stored position
        /// changed. Returns the normalized position either way, so with no pointer it returns the
        /// unchanged value.
        /// </summary>
        public float SetUniformValueByPressPointerPosition()
        {
            // pointerPosition is recomputed on every read here.
            if (pointerPosition >= 0 && pointerPosition <= 1)
            {
                bool changed = m_uniformValue != pointerPosition ? true : false;
                m_uniformValue = pointerPosition;
                if (changed)
                {
                    SetVerticesDirty();
                    if(onChange != null)
                        onChange(value);

                    if (floatText != null)
                        floatText.Value = value;
                }
            }
            return m_uniformValue;
        }

        /// <summary>
        /// Polls deltaFunction each frame unless blocked. Outputs within 0.1 of zero are ignored;
        /// others move value by delta times deltaTime times 2, so a steady 0.5 moves one unit per
        /// second, clamped and notified through the value setter.
        /// </summary>
        void Update()
        {
            if (!blockDeltaReaction && deltaFunction != null)
            {

                var curDelta = deltaFunction();

                if (Mathf.Abs(curDelta) > 0.1f)
                    value += curDelta * Time.deltaTime * 2;
            }
        }

        /// <summary>
        /// Keeps the pointer only when the press lands within 0.1 of the handle's normalized
        /// position. With the handle at 0.5, a press at 0.65 is dropped, so only presses near the
        /// handle are held for SetUniformValueByPressPointerPosition. A press whose position can't
        /// be read gives -1 and is dropped too.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            pointer = eventData;

            if (Mathf.Abs(m_uniformValue - pointerPosition) > 0.1f)
                pointer = null;

            // The nearest ExtButton on this object or a parent gets ExternPress when interactable,
            // whether or not the pointer was kept.
            var button = GetComponentInParent<ExtButton>();
            if (button != null && button.interactable)
            {
                button.ExternPress();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Clearing the pointer makes pointerPosition return -1, so
            // SetUniformValueByPressPointerPosition leaves the value alone until the next press.
            pointer = null;
        }
    }
}
