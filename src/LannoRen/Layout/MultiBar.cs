/*
 * Draws a row of equal-width vertical bars as a UI graphic, each bar's height a ratio between a
 * small base stub and the top of the padded area. Callers set the column count with
 * SetNumberOfColumns and push per-column target ratios with SetHeight. In play mode Update eases
 * the displayed ratios toward those targets each frame and requests a redraw. Columns left of the
 * indicator use the graphic's color, the indicator column its own color, and columns to its right
 * the disabled color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Layout
{
    [ExecuteInEditMode]
    public class MultiBar : MaskableGraphic
    {
        protected MultiBar()
        {
            // Turning off legacy mesh generation makes the graphic build its geometry through
            // OnPopulateMesh(VertexHelper).
            useLegacyMeshGeneration = false;
        }

        /// <summary>
        /// Returns the padded drawing area as (left, bottom, right, top) in local coordinates.
        /// Padding is first turned into fractions of the rect size, then applied to the pixel-adjusted
        /// rect. Example: width 200, left padding 20 gives 0.1; with rect x -100 and width 200 the
        /// left border is -80. A zero width or height gives non-finite borders.
        /// </summary>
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

        [SerializeField]
        private int m_numberOfColumns;
        [SerializeField]
        private float m_Spacing;
        [SerializeField]
        private float m_baseHeight = 2f;
        [SerializeField]
        private int m_indicatorPos = 5;
        [SerializeField]
        private RectOffset m_Padding = new RectOffset();
        [SerializeField]
        private Color m_indicatorColor = Color.white;
        [SerializeField]
        private Color m_disabledColor = Color.white;

        /// <summary>
        /// Target ratio per column as set by SetHeight; currentHeightsRatio holds the displayed,
        /// eased ratio and must keep the same length, since Update indexes both in one loop.
        /// </summary>
        private List<float> heightsRatio = new List<float>(100);
        private List<float> currentHeightsRatio = new List<float>(100);

        public void SetNumberOfColumns(int count)
        {
            // Resetting the indicator to 0 marks the first column and disables every later one
            // until SetHeight moves it.
            m_indicatorPos = 0;
            m_numberOfColumns = count;
            FillHeightsRatio();
            SetAllDirty();
        }

        public void SetHeight(int id, float ratio)
        {
            if (id < m_numberOfColumns)
            {
                // The indicator lands one past the updated column, so after SetHeight(2) columns 0
                // to 2 use the normal color and column 3 the indicator color. Ids at or above the
                // column count are ignored.
                m_indicatorPos = id + 1;
                // Rebuilding here also resets every other column to its starting ratio.
                if (heightsRatio.Count != m_numberOfColumns)
                {
                    FillHeightsRatio();
                }
                heightsRatio[id] = ratio;
                SetAllDirty();
            }
        }

        private void FillHeightsRatio()
        {
            // Grows both lists to twice the needed count so slightly larger counts later don't
            // reallocate.
            if (heightsRatio.Capacity < m_numberOfColumns)
            {
                heightsRatio.Capacity = m_numberOfColumns * 2;
                currentHeightsRatio.Capacity = m_numberOfColumns * 2;
            }
            heightsRatio.Clear();
            currentHeightsRatio.Clear();

            if (Application.isPlaying)
            {
                for (int i = 0; i < m_numberOfColumns; i++)
                {
                    heightsRatio.Add(0);
                    currentHeightsRatio.Add(0);
                }
            }
            else
            {
                // Edit-mode preview: the first column is 0 and column i gets (i+1)/n, so four
                // columns give 0, 0.5, 0.75 and 1.
                float f = 0;
                heightsRatio.Add(f);
                currentHeightsRatio.Add(f);
                for (int i = 1; i < m_numberOfColumns; i++)
                {
                    f = (i + 1f) / m_numberOfColumns;
                    heightsRatio.Add(f);
                    currentHeightsRatio.Add(f);
                }
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Rebuilds the lists whenever their length no longer matches m_numberOfColumns, for
            // example after the serialized count changes without SetNumberOfColumns.
            if (heightsRatio.Count != m_numberOfColumns)
            {
                FillHeightsRatio();
            }

            Vector4 v = ComputeDrawingDimensions();
            Vector4 uvMin = Vector4.zero;

            Color32 color32 = color;
            toFill.Clear();

            // m_baseHeight is in rect units and is converted to drawing units, so a column at
            // ratio 0 still shows a stub. Example: rect height 100 with no padding over a drawing
            // height of 50 turns 2 into 1.
            float baseHeightAdd = m_baseHeight * (rectTransform.rect.height - m_Padding.top - m_Padding.bottom) / (v.w - v.y);

            if (m_numberOfColumns > 0)
            {
                int indicatorOffset = 0;
                float startX = v.x;
                // The total spacing is divided by the column count and placed in each of the n-1
                // gaps; with a drawing width of 100, 4 columns and spacing 8, each gap is 2 and
                // each column (100 - 6) / 4 = 23.5 wide.
                float spacingToAdd = m_Spacing / m_numberOfColumns;
                float width = (v.z - v.x - (spacingToAdd) * (m_numberOfColumns - 1)) / m_numberOfColumns;
                float curHeigh = 0;
                for (int i = 0; i < m_numberOfColumns; i++)
                {
                    if (i == m_indicatorPos)
                    {
                        color32 = m_indicatorColor;
                    }
                    else if (i > m_indicatorPos)
                    {
                        color32 = m_disabledColor;
                    }
                    else
                    {
                        color32 = color;
                    }
                    // Uses the eased ratio, not the target; Mathf.Lerp clamps the ratio to 0..1,
                    // so a bar runs from the base stub up to the top edge.
                    curHeigh = Mathf.Lerp(v.y + baseHeightAdd, v.w, currentHeightsRatio[i]);
                    toFill.AddVert(new Vector3(startX, v.y), color32, new Vector2(uvMin.x, uvMin.y));                     //0
                    toFill.AddVert(new Vector3(startX, curHeigh), color32, new Vector2(uvMin.x, uvMin.w));                //1
                    toFill.AddVert(new Vector3(startX + width, curHeigh), color32, new Vector2(uvMin.z, uvMin.w));        //2
                    toFill.AddVert(new Vector3(startX + width, v.y), color32, new Vector2(uvMin.z, uvMin.y));             //3

                    // Each column adds four vertices, so its triangles index from a running offset
                    // that grows by 4 per column.
                    toFill.AddTriangle(0 + indicatorOffset, 1 + indicatorOffset, 2 + indicatorOffset);
                    toFill.AddTriangle(2 + indicatorOffset, 3 + indicatorOffset, 0 + indicatorOffset);
                    indicatorOffset += 4;
                    startX += width + spacingToAdd;
                }
            }
        }

        private void Update()
        {
            if (Application.isPlaying)
            {
                for (int i = 0; i < currentHeightsRatio.Count; i++)
                {
                    // Moves each displayed ratio by a fraction deltaTime*8 of the remaining
                    // distance; at 60 frames per second that is about 0.13, so a jump from 0 to 1
                    // shows 0.13 after one frame.
                    currentHeightsRatio[i] = Mathf.Lerp(currentHeightsRatio[i], heightsRatio[i], Time.deltaTime*8);
                }
                // Redraws every playing frame, even when no ratio changed.
                SetVerticesDirty();
            }
        }
    }
}
