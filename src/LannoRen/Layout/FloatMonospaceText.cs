/*
 * Shows a float either as a plain number or as a timer, then moves each glyph's quad so characters
 * sit at fixed spacing whatever their glyph width. UpdateFormat builds the format strings and
 * UpdateText builds the string, recording where leading zeros end and where the postfix starts;
 * ModifyVertices later reads those indices to give separators and postfix their own spacing and to
 * recolour leading zeros. All spacing fields are percentages of fontSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Layout
{
    [AddComponentMenu("AI/Text/Float Text", 15)]
    public class FloatMonospaceText : FloatText, IMeshModifier
    {
        public enum Type
        {
            Float,
            Time
        }

        /// <summary>
        /// Unit of Value in timer mode; UpdateText converts it to seconds before splitting.
        /// </summary>
        public enum TimeInputType
        {
            Seconds,
            Minutes,
            Miliseconds
        }

        /// <summary>
        /// MS_ms shows minutes and seconds, HMS_ms hours, minutes and seconds; the seconds field
        /// keeps the decimal places set by UpdateFormat.
        /// </summary>
        public enum TimeOutputFormat
        {
            MS_ms,
            HMS_ms
        }

        [SerializeField]
        private Type m_type;

        [SerializeField]
        private TimeInputType m_timeInputType;

        [SerializeField]
        private TimeOutputFormat m_timeOutputType;
        
        /// <summary>
        /// Percent of fontSize per character slot: 100 at fontSize 40 gives 40 pixels.
        /// </summary>
        [SerializeField]
        protected float m_spacing = 100f;
        /// <summary>
        /// Same percentage scale, used for separator characters and postfix characters.
        /// </summary>
        [SerializeField]
        private float m_separatorSpacing = 100f;
        [SerializeField]
        private float m_postfixSpacing = 100f;

        [SerializeField]
        private bool m_colorizeLeadingZeros;

        /// <summary>
        /// Format of the leading timer field (minutes, or hours in HMS_ms), m_leadingZeros zeros
        /// wide; empty until UpdateFormat runs.
        /// </summary>
        string m_minutesFormat = string.Empty;
        /// <summary>
        /// Count of leading characters drawn in m_leadingZerosColor; only the float path sets it
        /// above 0.
        /// </summary>
        int m_leadingZeroLastIndex;

        /// <summary>
        /// Index of the first postfix character; equals text.Length when there is no postfix.
        /// </summary>
        int m_postfixStartIndex;

        [SerializeField]
        private Color m_leadingZerosColor = Color.black;

        protected List<UIVertex> m_vertexList = new List<UIVertex>();

        /// <summary>
        /// A spacing change only marks vertices dirty; the text itself is unchanged.
        /// </summary>
        public float spacing { get { return m_spacing; } set { if (m_spacing == value) return; m_spacing = value; SetVerticesDirty(); } }

        /// <summary>
        /// Wraps Text.color and rebuilds the text when it changes.
        /// </summary>
        public Color valueColor { get { return color; } set { if (color == value) return; color = value; UpdateText(); } }

        protected override void UpdateText()
        {
            m_leadingZeroLastIndex = 0;
            if (m_type == Type.Float)
            {
                base.UpdateText();
                if (m_colorizeLeadingZeros)
                {                    
                    // Counts leading '0' characters in text, stepping over a leading minus.
                    // Example: "-005,3" stops at index 3, colouring "-00"; "0,5" stops at 1.
                    for (m_leadingZeroLastIndex = 0; m_leadingZeroLastIndex < text.Length; m_leadingZeroLastIndex++)
                    {
                        if (m_leadingZeroLastIndex == 0 && text[0] == '-') continue;
                        if (text[m_leadingZeroLastIndex] != '0') break;
                    }

                    // For "-5" the loop stops at 1 with no zeros found, so the lone minus is not
                    // coloured.
                    if (m_leadingZeroLastIndex == 1 && text[0] == '-')
                        m_leadingZeroLastIndex = 0;
                }
            }
            else
            {
                float val = Value;

                switch (m_timeInputType)
                {
                    case TimeInputType.Seconds:
                        break;
                    case TimeInputType.Minutes:
                        val = val * 60;
                        break;
                    case TimeInputType.Miliseconds:
                        val = val * 0.001f;
                        break;
                    default:
                        break;
                }

                // Example: 3725.5 seconds in HMS_ms with one leading zero, one decimal and ',' as
                // separator gives minutes 62, remainder 5.5, seconds "05,5", then hours 1 and
                // minutes 2, so "1,02,05,5".
                int minutes = Mathf.FloorToInt(val / 60f);
                val = val % 60;
                int hours = 0;
                // m_format starts with "00", so the seconds field is padded to two integer digits.
                string seconds = val.ToString(m_format).Replace('.', m_separator);
                if(m_timeOutputType == TimeOutputFormat.HMS_ms)
                {
                    hours = Mathf.FloorToInt(minutes / 60);
                    minutes = minutes % 60;

                    text =
                        hours.ToString(m_minutesFormat) + m_separator
                        + minutes.ToString("00")
                            + m_separator + seconds + m_postfix;

                }else
                {
                    text = minutes.ToString(m_minutesFormat) + m_separator + seconds + m_postfix;
                }
                
            }
            // Computed from the final text in both modes; the mesh pass treats every character
            // from here on as postfix.
            m_postfixStartIndex = text.Length - m_postfix.Length;
        }

        /// <summary>
        /// Float mode uses FloatText's format; timer mode puts m_leadingZeros into the leading
        /// field and fixes seconds at two digits plus m_decimalPlaces decimals. Example: 2 and 2
        /// give "00" and "00.00".
        /// </summary>
        protected override void UpdateFormat()
        {
            m_format = string.Empty;
            
            if (m_type == Type.Float)
            {
                base.UpdateFormat();
                return;
            }
            m_minutesFormat = new string('0', m_leadingZeros);
            m_format = "00";
            if (m_decimalPlaces > 0)
            {
                m_format += "." + new string('0', m_decimalPlaces);
            }
            UpdateText();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateFormat();
        }

        /// <summary>
        /// Mesh overload of IMeshModifier; wraps the mesh in a VertexHelper and runs the same path.
        /// </summary>
        public void ModifyMesh(Mesh mesh)
        {
            using (var helper = new VertexHelper(mesh))
            {
                ModifyMesh(helper);
                helper.FillMesh(mesh);
            }
        }

        /// <summary>
        /// Reads the triangle stream (six vertices per character), shifts it in ModifyVertices and
        /// writes it back into the helper.
        /// </summary>
        public void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            m_vertexList.Clear();
            vh.GetUIVertexStream(m_vertexList);

            ModifyVertices(m_vertexList);

            vh.Clear();
            vh.AddUIVertexTriangleStream(m_vertexList);
        }

        /// <summary>
        /// Modifies vertices of the Text.
        /// </summary>
        public void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive()) return;

            string text = this.text;

            float textWidth = 0f;
            // Percentages to pixels: spacing 100 and separator 50 at fontSize 40 give 40 and 20
            // pixels.
            float spacingPixels = spacing * fontSize * 0.01f;
            float separatorPixels = m_separatorSpacing * fontSize * 0.01f;
            float postfixPixels = m_postfixSpacing * fontSize * 0.01f;

            float pivot = 0;

            int count = 0;
            #region alignment


            // pivot is the horizontal alignment fraction: 0 left, 0.5 centre, 1 right; the
            // vertical part is ignored.
            switch (alignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    pivot = 0f;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:                    
                    pivot = 0.5f;
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    pivot = 1f;
                    break;
            }

            #endregion

            int length = text.Length;
            #region Set textWidth
            float maxWidth = 0f;

            // Sums each character's advance (digits at spacingPixels, separators at
            // separatorPixels, postfix at postfixPixels) and scales it by pivot. Example, centred
            // "12,5" at 40/20 pixels: 140 × 0.5 = 70, minus half a slot gives 50.
            for (int i = 0; i < length; i++)
            {
                if (m_postfixStartIndex > i)
                {
                    if(m_separator != text[i])
                    {
                        maxWidth += spacingPixels;
                    }
                    else
                    {
                        maxWidth += separatorPixels;
                    }
                }
                else
                {
                    maxWidth += postfixPixels;
                }
            }
            maxWidth *= pivot;
            
            // The half-slot subtraction centres the first glyph on its slot; with a postfix and
            // non-left alignment a correction from the postfix and spacing percentages is used
            // instead.
            if (pivot == 0 || m_postfixStartIndex > length - 1)
            {
                maxWidth -= spacingPixels * 0.5f;
            }
            else
            {
                maxWidth -= (postfixPixels * 0.5f + (1 - m_postfixSpacing * 0.01f) * spacingPixels * 0.25f);
            }

            // Adds half the rect width for left alignment and subtracts it for right, so the later
            // subtraction moves glyphs toward that edge.
            maxWidth -= (pivot - 0.5f) * rectTransform.sizeDelta.x;

            #endregion

            // count walks six vertices per character; the loop ends once fewer vertices remain
            // than a full quad.
            for (int i = 0; i < length; i++)
            {
                // Get vertex data for the index'th character
                int quadBaseIndex = count;
                int index0 = quadBaseIndex + 0;
                int index1 = quadBaseIndex + 1;
                int index2 = quadBaseIndex + 2;
                int index3 = quadBaseIndex + 3;
                int index4 = quadBaseIndex + 4;
                int index5 = quadBaseIndex + 5;
                
                if (index5 > verts.Count - 1)
                {
                    return;
                }

                UIVertex v0 = verts[index0];
                UIVertex v1 = verts[index1];
                UIVertex v2 = verts[index2];
                UIVertex v3 = verts[index3];
                UIVertex v4 = verts[index4];
                UIVertex v5 = verts[index5];
                
                // Advance before this glyph; the adjustment at the bottom of the loop finishes it.
                // With 40-pixel digits and a 20-pixel separator, centres are 40 apart between
                // digits and 30 apart on each side of the separator; postfix characters sit
                // postfixPixels apart.
                if (i > 0)
                {
                    if (m_postfixStartIndex > i)
                    {
                        if (m_separator != text[i])
                        {
                            textWidth += spacingPixels;
                        }
                        else
                        {
                            textWidth += separatorPixels * 0.5f + spacingPixels * 0.5f;
                        }
                    }
                    else
                    {
                        textWidth += postfixPixels * 0.5f + spacingPixels * 0.5f;
                    }
                }

                // Centre of the quad on x; subtracting it puts every glyph centre on its slot
                // regardless of its own width.
                float center = (v0.position.x + v1.position.x + v2.position.x + v3.position.x + v4.position.x + v5.position.x) / 6;

                var pos = Vector3.right * (textWidth - center - maxWidth);

                v0.position += pos;
                v1.position += pos;
                v2.position += pos;
                v3.position += pos;
                v4.position += pos;
                v5.position += pos;
                
                

                // UpdateText resets the index to 0 on every call and only the float path raises
                // it, so timer text is never recoloured.
                if (m_colorizeLeadingZeros && i < m_leadingZeroLastIndex)
                {
                    v0.color = this.m_leadingZerosColor;
                    v1.color = this.m_leadingZerosColor;
                    v2.color = this.m_leadingZerosColor;
                    v3.color = this.m_leadingZerosColor;
                    v4.color = this.m_leadingZerosColor;
                    v5.color = this.m_leadingZerosColor;
                }

                if(m_separator == text[i])
                {
                    textWidth += separatorPixels * 0.5f - spacingPixels * 0.5f;
                }else
                    if(m_postfixStartIndex <= i)
                {
                    textWidth += postfixPixels * 0.5f - spacingPixels * 0.5f;
                }
                
                // UIVertex is a struct, so the changed copies must be written back into the list.
                verts[index0] = v0;
                verts[index1] = v1;
                verts[index2] = v2;
                verts[index3] = v3;
                verts[index4] = v4;
                verts[index5] = v5;                

                count += 6;
            }
        }
    }
}
