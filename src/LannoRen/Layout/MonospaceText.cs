/*
 * Lays glyphs out at a fixed advance per character, line by line, leaving the generator's vertical
 * placement alone. ModifyVertices rebuilds the line breaks the text generator chose, then for each
 * line shifts every glyph quad so its centre falls on an evenly spaced slot aligned left, centre
 * or right. With rich text on, supported tags are found with a regex and left out of both the
 * width calculation and the slot positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Layout
{
    [AddComponentMenu("AI/Text/Monospace Text", 15)]
    public class MonospaceText : Text, IMeshModifier
    {
        /// <summary>
        /// ModifyVertices skips six vertices per character of each match; any other tag is laid out
        /// as visible characters.
        /// </summary>
        private const string SupportedTagRegexPattersn =
            "<b>|</b>|<i>|</i>|<size=.*?>|</size>|<color=.*?>|</color>|<material=.*?>|</material>";

        [SerializeField]
        protected float m_spacing = 100f;

        protected List<UIVertex> m_vertexList = new List<UIVertex>();

        /// <summary>
        /// Same cap as FloatText: while playing only two layout dirty calls pass through.
        /// </summary>
        private int layoutRebuildMark;

        public override void SetLayoutDirty()
        {
            if (layoutRebuildMark < 2 || !Application.isPlaying)
            {
                base.SetLayoutDirty();
                layoutRebuildMark++;
            }
        }

        public float spacing
        {
            get { return m_spacing; }
            set
            {
                if (m_spacing == value)
                    return;
                m_spacing = value;
                SetVerticesDirty();
            }
        }

        public void ModifyMesh(Mesh mesh)
        {
            using (var helper = new VertexHelper(mesh))
            {
                ModifyMesh(helper);
                helper.FillMesh(mesh);
            }
        }

        public void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            vh.GetUIVertexStream(m_vertexList);

            ModifyVertices(m_vertexList);

            vh.Clear();
            vh.AddUIVertexTriangleStream(m_vertexList);
        }

        /// <summary>
        ///     Modifies vertices of the Text.
        /// </summary>
        public void ModifyVertices(List<UIVertex> verts)
        {
            if (!IsActive()) return;

            var text = this.text;
            // Lines from the last text generation; each startCharIdx marks where that line begins
            // in text.
            var lines = cachedTextGenerator.lines;

            // Going backwards keeps earlier indices valid; each step inserts '\n' at a line start
            // and drops the whitespace character just before it, if there is one. Example: "ab cd"
            // wrapped at index 3 becomes "ab \ncd", then "ab\ncd", so Split yields the generated lines.
            var lineBreakReplaced = new bool[lines.Count];
            for (var i = lines.Count - 1; i > 0; i--)
            {
                lineBreakReplaced[i] = char.IsWhiteSpace(text[lines[i].startCharIdx - 1]);
                text = text.Insert(lines[i].startCharIdx, "\n");
                if (lineBreakReplaced[i])
                    text = text.Remove(lines[i].startCharIdx - 1, 1);
            }
            var lineStrings = text.Split('\n');
            float textWidth;
            // spacing 100 at fontSize 30 gives 30 pixels per slot.
            var spacingPixels = spacing * fontSize * 0.01f;

            var alignmentFraction = 0f;

            var count = 0;

            var richText = supportRichText;
            IEnumerator enumerator = null;
            Match currentMatch = null;
            #region alignment


            // The alignment fraction: 0, 0.5 or 1.
            switch (alignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    alignmentFraction = 0f;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    alignmentFraction = 0.5f;
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    alignmentFraction = 1f;
                    break;
            }

            #endregion

            for (var k = 0; k < lineStrings.Length; k++)
            {
                var line = lineStrings[k];
                var lineLength = line.Length;
                textWidth = 0f;
                if (richText)
                {
                    // lineLength becomes the visible length without tag characters, used for the
                    // alignment offset.
                    enumerator = GetRegexMatchedTagCollection(line, out lineLength);
                    currentMatch = null;
                    if (enumerator.MoveNext())
                        currentMatch = (Match) enumerator.Current;
                }

                // Start offset of the line. Example: centred, 5 visible characters at 30 pixels: 5
                // × 30 × 0.5 − 15 = 60, with no rect shift for centre.
                var xPos = lineLength * spacingPixels * alignmentFraction - spacingPixels * 0.5f -
                           (alignmentFraction - 0.5f) * rectTransform.sizeDelta.x;
                var realLength = 0;

                for (var i = 0; i < line.Length; i++)
                {
                    // A tag starts here: skip its characters in the string and six vertices per
                    // character in the stream, without advancing the slot.
                    if (richText && currentMatch != null && currentMatch.Index == i)
                    {
                        i += currentMatch.Length - 1;
                        count += currentMatch.Length * 6;

                        currentMatch = null;
                        if (enumerator.MoveNext())
                        {
                            currentMatch = (Match) enumerator.Current;
                        }
                        continue;
                    }

                    // Get vertex data for the index'th character
                    var quadBaseIndex = count;
                    var index0 = quadBaseIndex + 0;
                    var index1 = quadBaseIndex + 1;
                    var index2 = quadBaseIndex + 2;
                    var index3 = quadBaseIndex + 3;
                    var index4 = quadBaseIndex + 4;
                    var index5 = quadBaseIndex + 5;

                    if (index5 > verts.Count - 1)
                    {
                        return;
                    }

                    var v0 = verts[index0];
                    var v1 = verts[index1];
                    var v2 = verts[index2];
                    var v3 = verts[index3];
                    var v4 = verts[index4];
                    var v5 = verts[index5];


                    // realLength counts only visible glyphs, so a line's first visible glyph sits
                    // at slot zero even when a tag precedes it.
                    if (realLength > 0)
                    {
                        textWidth += spacingPixels;
                    }

                    var center = (v0.position.x + v1.position.x + v2.position.x + v3.position.x + v4.position.x +
                                  v5.position.x) / 6;

                    var pos = Vector3.right * (textWidth - center - xPos);

                    v0.position += pos;
                    v1.position += pos;
                    v2.position += pos;
                    v3.position += pos;
                    v4.position += pos;
                    v5.position += pos;


                    verts[index0] = v0;
                    verts[index1] = v1;
                    verts[index2] = v2;
                    verts[index3] = v3;
                    verts[index4] = v4;
                    verts[index5] = v5;


                    count += 6;

                    realLength++;
                }

                // Skips one quad after a line whose break replaced a character, for that character.
                if (k + 1 >= lineBreakReplaced.Length || lineBreakReplaced[k + 1])
                    count += 6;
            }
        }

        #region Rich Text sopport

        /// <summary>
        /// Returns the matches in position order, and through the out parameter the line length
        /// without matched tag characters. Example: "&lt;b&gt;Hi&lt;/b&gt;" has 7 tag characters of
        /// 9, giving 2.
        /// </summary>
        private IEnumerator GetRegexMatchedTagCollection(string line, out int lineLengthWithoutTags)
        {
            var matchCollection = Regex.Matches(line, SupportedTagRegexPattersn);
            lineLengthWithoutTags = 0;
            var countAll = 0;
            if (matchCollection.Count > 0)
            {
                foreach (Match match in matchCollection)
                {
                    countAll += match.Length;
                }
            }

            lineLengthWithoutTags = line.Length - countAll;
            return matchCollection.GetEnumerator();
        }

        #endregion
    }
}
