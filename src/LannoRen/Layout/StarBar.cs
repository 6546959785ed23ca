/*
 * Draws a row of star quads whose filled portion covers a given fraction of the whole row. Padding
 * is turned into a drawing rectangle, the rectangle is split into equal square stars with gaps,
 * and then two passes build the mesh. The fill pass draws whole stars plus a cropped last star in
 * the fill colour. The empty pass starts on that same last star and draws its remainder, then the
 * rest of the stars, in the empty colour. Filled quads sample the upper half of the sprite and
 * empty quads sample the lower half, so one sprite holds both looks.
 */
namespace LannoRen.Layout
{
    using UnityEngine;
    using UnityEngine.Events;
    using System;
    using UnityEngine.UI;
    using UnityEngine.Serialization;

    [ExecuteInEditMode]
    public class StarBar : MaskableGraphic
    {
        /// <summary>
        /// Number of star quads across the rect; zero or less makes OnPopulateMesh clear the mesh
        /// and draw nothing.
        /// </summary>
        [SerializeField]
        private int m_numberOfStars = 3;

        /// <summary>
        /// Fraction of the whole row, not of one star: 0.5 with three stars fills one and a half
        /// stars.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float m_Ratio = .5f;

        /// <summary>
        /// Spacing budget that OnPopulateMesh divides by the star count, so each gap is m_Spacing /
        /// m_numberOfStars rather than m_Spacing itself.
        /// </summary>
        [SerializeField]
        private float m_Spacing = 0f;

        /// <summary>
        /// Insets in the same units as sizeDelta; ComputeDrawingDimensions turns them into
        /// fractions of the rect.
        /// </summary>
        [SerializeField]
        private RectOffset m_Padding = new RectOffset();

        [SerializeField]
        private Color m_FillColor = Color.white;

        [SerializeField]
        private Color m_EmptyColor = Color.grey;

        /// <summary>
        /// Sprite references saved under the name m_Frame still load into this field.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("m_Frame")]
        private Sprite m_Sprite;

        [NonSerialized]
        private Sprite m_OverrideSprite;

        private float m_AlphaHitTestMinimumThreshold = 0;

        protected StarBar()
        {
            // Turning off legacy generation makes Unity UI call the VertexHelper overload of
            // OnPopulateMesh below.
            useLegacyMeshGeneration = false;
        }

        public float ratio
        {
            get { return m_Ratio; }
            set
            {
                m_Ratio = value;
                // Fill width is geometry, so a new ratio rebuilds the vertices rather than the
                // material.
                SetVerticesDirty();
            }
        }

        public Color fillColor
        {
            set
            {
                m_FillColor = value;
                SetVerticesDirty();
            }
        }

        public Color emptyColor
        {
            set
            {
                m_EmptyColor = value;
                SetVerticesDirty();
            }
        }


        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (SetPropertyUtility.SetClass(ref m_Sprite, value))
                {
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite
        {
            // Returns the override when one is set and otherwise falls back to the base sprite.
            get { return activeSprite; }
            set
            {
                if (SetPropertyUtility.SetClass(ref m_OverrideSprite, value))
                {
                    SetAllDirty();
                }
            }
        }

        private Sprite activeSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
        }

        protected static Material s_ETC1DefaultUI = null;

        /// <summary>
        /// Default material used to draw UI elements if no explicit material was specified.
        /// </summary>

        static public Material defaultETC1GraphicMaterial
        {
            get
            {
                // The cache is static, so every StarBar shares one ETC1 canvas material, fetched
                // on first use.
                if (s_ETC1DefaultUI == null)
                {
                    s_ETC1DefaultUI = Canvas.GetETC1SupportedCanvasMaterial();
                }
                return s_ETC1DefaultUI;
            }
        }

        [Obsolete("eventAlphaThreshold has been deprecated. Use eventMinimumAlphaThreshold instead (UnityUpgradable) -> alphaHitTestMinimumThreshold")]
        public float eventAlphaThreshold
        {
            // Uses the opposite convention: a value of 0.8 here stores a minimum threshold of 0.2.
            get { return 1 - alphaHitTestMinimumThreshold; }
            set { alphaHitTestMinimumThreshold = 1 - value; }
        }


        public float alphaHitTestMinimumThreshold
        {
            get
            {
                return m_AlphaHitTestMinimumThreshold;
            }

            set
            {
                m_AlphaHitTestMinimumThreshold = value;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                // The texture comes from the active sprite first, then from the material's
                // texture, and finally from the shared white texture.
                if (activeSprite == null)
                {
                    if (material != null && material.mainTexture != null)
                    {
                        return material.mainTexture;
                    }
                    return s_WhiteTexture;
                }

                return activeSprite.texture;
            }
        }

        public override Material material
        {
            get
            {
                // An explicit material always wins, and the ETC1 material is chosen only when the
                // sprite carries a separate alpha texture.
                if (m_Material != null)
                    return m_Material;

                if (activeSprite && activeSprite.associatedAlphaSplitTexture != null)
                    return defaultETC1GraphicMaterial;

                return defaultMaterial;
            }

            set
            {
                base.material = value;
            }
        }


        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            if (activeSprite == null)
            {
                // Clears any alpha texture left from an earlier sprite, because there is nothing
                // to pair it with.
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            Texture2D alphaTex = activeSprite.associatedAlphaSplitTexture;

            if (alphaTex != null)
                canvasRenderer.SetAlphaTexture(alphaTex);
        }
        /// <summary>
        /// Returns xMin, yMin, xMax, yMax in local space. Each padding value is divided by the
        /// rounded rect size and applied to the pixel-adjusted rect. For example, a width of 200
        /// with 10 on each side gives factors 0.05 and 0.95, which inset both ends by 5%.
        /// </summary>
        private Vector4 ComputeDrawingDimensions()
        {
            var padding = new Vector4(m_Padding.left, m_Padding.bottom, m_Padding.right, m_Padding.top);
            var rectTransformSizeDelta = new Vector2(rectTransform.rect.width, rectTransform.rect.height);

            var pixelAdjustedRect = GetPixelAdjustedRect();

            int rectTransformSizeDeltaX = Mathf.RoundToInt(rectTransformSizeDelta.x);
            int rectTransformSizeDeltaY = Mathf.RoundToInt(rectTransformSizeDelta.y);
            var factor = new Vector4(padding.x / rectTransformSizeDeltaX, padding.y / rectTransformSizeDeltaY,
                (rectTransformSizeDeltaX - padding.z) / rectTransformSizeDeltaX, (rectTransformSizeDeltaY - padding.w) / rectTransformSizeDeltaY);

            var rectDimensions = new Vector4(pixelAdjustedRect.x + pixelAdjustedRect.width * factor.x, pixelAdjustedRect.y + pixelAdjustedRect.height * factor.y,
                pixelAdjustedRect.x + pixelAdjustedRect.width * factor.z, pixelAdjustedRect.y + pixelAdjustedRect.height * factor.w);

            return rectDimensions;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            var ratioRectDimensions = ComputeDrawingDimensions();
            var uv = Vector4.zero;
            Color32 color32 = color;

            toFill.Clear();

            if (m_numberOfStars > 0)
            {
                int vertexIndex = 0;
                float startX = ratioRectDimensions.x;
                // With a spacing of 30 and 3 stars, each of the 2 gaps is 10, and each star is
                // (width − 20) / 3 wide.
                float spaceWidth = m_Spacing / m_numberOfStars;
                float starWidth = (ratioRectDimensions.z - ratioRectDimensions.x - spaceWidth * (m_numberOfStars - 1)) / m_numberOfStars;
                // Height is tied to width, so every star is square and centred on posY whatever
                // the rect's height.
                float h = starWidth / 2;
                float starActualWidth = starWidth;

                float posY = ratioRectDimensions.y + (ratioRectDimensions.w - ratioRectDimensions.y) / 2;

                int numberOfStarsToFill = Mathf.CeilToInt(m_numberOfStars * ratio);
                // With 3 stars and a ratio of 0.5, two stars are touched (ceil of 1.5) and the
                // last one gets a fraction of 1.5 − 2 + 1 = 0.5. At a ratio of 1, the fraction is
                // 1.
                float fraction = ratio * m_numberOfStars - numberOfStarsToFill + 1;
                float lastFillWidthfactor = 1;

                // Fill
                color32 = m_FillColor;
                for (int fi = 0; fi < numberOfStarsToFill; fi++)
                {
                    starActualWidth = starWidth;
                    lastFillWidthfactor = 1;
                    if (fi == (numberOfStarsToFill - 1))
                    {
                        // Only the last touched star is shortened, and the same factor scales its
                        // u coordinate, so the sprite is cropped rather than squashed.
                        starActualWidth *= lastFillWidthfactor *= fraction;
                    }

                    // Fill quads map v from 0.5 to 1, which is the upper half of the sprite.
                    toFill.AddVert(new Vector3(startX, posY - h), color32, new Vector2(0f, 0.5f));
                    toFill.AddVert(new Vector3(startX, posY + h), color32, new Vector2(0f, 1f));
                    toFill.AddVert(new Vector3(startX + starActualWidth, posY + h), color32, new Vector2(lastFillWidthfactor, 1f));
                    toFill.AddVert(new Vector3(startX + starActualWidth, posY - h), color32, new Vector2(lastFillWidthfactor, 0.5f));

                    toFill.AddTriangle(0 + vertexIndex, 1 + vertexIndex, 2 + vertexIndex);
                    toFill.AddTriangle(2 + vertexIndex, 3 + vertexIndex, 0 + vertexIndex);
                    vertexIndex += 4;
                    startX += starWidth + spaceWidth;

                }

                // Empty
                startX -= starWidth + spaceWidth;
                // The step back just above puts startX on the last filled star again, so the empty
                // pass begins by drawing that star's unfilled remainder.
                color32 = m_EmptyColor;
                float lastEmtyWidthfactor = 1;
                for (int fi = numberOfStarsToFill - 1; fi < m_numberOfStars; fi++)
                {
                    starActualWidth = starWidth;
                    lastEmtyWidthfactor = 1;
                    if (fi == numberOfStarsToFill - 1)
                    {
                        // A fraction of 0.5 leaves the right half of the star in the empty colour.
                        // A fraction of 1 gives a zero-width quad.
                        lastEmtyWidthfactor *= (1 - fraction);
                    }

                    // The quad starts where the fill stopped and maps u from 1 − factor to 1 and v
                    // from 0 to 0.5, the lower half of the sprite.
                    toFill.AddVert(new Vector3(startX + (1 - lastEmtyWidthfactor) * starActualWidth, posY - h), color32, new Vector2(1 - lastEmtyWidthfactor, 0f));
                    toFill.AddVert(new Vector3(startX + (1 - lastEmtyWidthfactor) * starActualWidth, posY + h), color32, new Vector2(1 - lastEmtyWidthfactor, 0.5f));
                    toFill.AddVert(new Vector3(startX + (1 - lastEmtyWidthfactor) * starActualWidth + lastEmtyWidthfactor * starActualWidth, posY + h), color32, new Vector2(1f, 0.5f));
                    toFill.AddVert(new Vector3(startX + (1 - lastEmtyWidthfactor) * starActualWidth + lastEmtyWidthfactor * starActualWidth, posY - h), color32, new Vector2(1f, 0f));

                    toFill.AddTriangle(0 + vertexIndex, 1 + vertexIndex, 2 + vertexIndex);
                    toFill.AddTriangle(2 + vertexIndex, 3 + vertexIndex, 0 + vertexIndex);
                    vertexIndex += 4;
                    startX += starWidth + spaceWidth;
                }
            }
        }
    }
}
