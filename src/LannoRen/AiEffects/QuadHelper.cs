/*
 * Cuts a UI mesh, held as a flat list of UIVertex in groups of six (two triangles per quad), into
 * pieces, drops the pieces that lie outside or inside a normalized band, and writes the rest back
 * out. Read records the mesh's bounding box and wraps each group of six in a nested Quad whose
 * bounds are kept relative to that box. RemoveHorizontal and RemoveVertical then split or squeeze
 * those quads at the band edges and discard whole pieces, and GetModifiedVertices flattens the
 * active quads, shifted by an offset derived from the kept band. Quads live in one pooled list
 * where indices below m_lastIndex are active and the rest are spares reused by later splits. A
 * fresh Read is needed before each remove-and-output cycle, because those steps rewrite quad
 * vertices and m_clamp in place.
 */
namespace LannoRen.AiEffects {
    using System.Collections.Generic;
    using UnityEngine;

    public class QuadHelper {
        /// <summary>
        /// Pool of Quad objects; entries at m_lastIndex and beyond are spares that later reads and
        /// splits reuse instead of allocating.
        /// </summary>
        private List<Quad> m_quads;
        /// <summary>
        /// Bounding box of the last mesh read, stored as (minX, maxX, minY, maxY); every Quad
        /// copies it to normalize its own bounds.
        /// </summary>
        public Vector4 m_globalSize = new Vector4();
        /// <summary>
        /// Kept band as normalized fractions (left, right, bottom, top), narrowed by plain removals
        /// and converted to mesh units by GetModifiedVertices; (0,1,0,1) means nothing trimmed.
        /// </summary>
        private Vector4 m_clamp = new Vector4(0, 1, 0, 1);
        /// <summary>
        /// Count of active quads at the front of m_quads.
        /// </summary>
        private int m_lastIndex = 0;

        /// <summary>
        /// Winding detected by CheckClockWise; it decides which quad axis the horizontal and
        /// vertical operations act on.
        /// </summary>
        private bool m_clockWise;

        /// <summary>
        /// Needs at least two vertices, and three when the first two share an x, because
        /// CheckClockWise reads them directly.
        /// </summary>
        public void Read(List<UIVertex> tab) {
            m_clockWise = CheckClockWise(tab);
            CreateListOfQuads(tab);
        }

        /// <summary>
        /// Same as the public Read, but with the winding supplied instead of detected.
        /// </summary>
        void Read(List<UIVertex> tab, bool clockwise) {
            m_clockWise = clockwise;
            CreateListOfQuads(tab);
        }

        /// <summary>
        /// Returns the first spare past the active range, appending a new one when none is left;
        /// m_lastIndex is not advanced, so the caller counts the quad active only if a split
        /// actually fills it.
        /// </summary>
        Quad GetNewQuad() {
            if (m_lastIndex >= m_quads.Count) {
                var item = new Quad(m_clockWise, m_globalSize);
                m_quads.Add(item);
                return item;
            } else {
                return m_quads[m_lastIndex];
            }
        }

        /// <summary>
        /// Takes a quad out of the active range without freeing it: the active count drops by one
        /// and the quad is reinserted at the new m_lastIndex, the first spare slot. Quads before
        /// index keep their positions, which is why callers walk the list from the end.
        /// </summary>
        void RemoveQuadAt(int index) {
            var q = m_quads[index];
            m_quads.RemoveAt(index);
            m_lastIndex--;
            m_quads.Insert(m_lastIndex, q);
        }

        /// <summary>
        /// Two passes: the first finds the bounding box over all vertices, the second wraps each
        /// run of six vertices into a quad, so the vertex count must be a multiple of six. The box
        /// has to be complete before any quad is built, since each quad normalizes its bounds
        /// against it.
        /// </summary>
        void CreateListOfQuads(List<UIVertex> tab) {
            if (m_quads == null)
                m_quads = new List<Quad>(tab.Count / 6);
            m_lastIndex = 0;
            // The box starts inverted so the first vertex sets every side.
            m_globalSize.x = float.MaxValue;
            m_globalSize.y = float.MinValue;
            m_globalSize.z = float.MaxValue;
            m_globalSize.w = float.MinValue;
            // A new read discards any band kept from an earlier pass.
            m_clamp.Set(0, 1, 0, 1);

            for (int i = 0; i < tab.Count; i++) {
                UIVertex vtx = tab[i];

                if (vtx.position.x < m_globalSize.x) m_globalSize.x = vtx.position.x;
                if (vtx.position.x > m_globalSize.y) m_globalSize.y = vtx.position.x;

                if (vtx.position.y < m_globalSize.z) m_globalSize.z = vtx.position.y;
                if (vtx.position.y > m_globalSize.w) m_globalSize.w = vtx.position.y;
            }

            for (int i = 0; i < tab.Count; i += 6) {
                if (m_quads.Count <= m_lastIndex)
                    m_quads.Add(new Quad(ref tab, i, m_clockWise, m_globalSize));
                else
                    m_quads[m_lastIndex].Init(ref tab, i, m_clockWise, m_globalSize);
                m_lastIndex++;
            }
        }

        /// <summary>
        /// Only the first edge matters: if the first two vertices differ in x, the result is
        /// whether that edge runs to the right; otherwise it is false when they differ in y or the
        /// third vertex lies right of the second, and true in the remaining case. A quad starting
        /// bottom-left then top-left has equal x and different y, so it gives false.
        /// </summary>
        bool CheckClockWise(List<UIVertex> tab) {
            if (tab[0].position.x != tab[1].position.x)
                return tab[1].position.x > tab[0].position.x;
            else if (tab[0].position.y != tab[1].position.y || tab[2].position.x > tab[1].position.x)
                return false;

            return true;
        }

        /// <summary>
        /// Reserves six vertices per active quad and fills the list through the overload below.
        /// </summary>
        public List<UIVertex> GetModifiedVertices(Vector4 offset) {
            var vertices = new List<UIVertex>(m_lastIndex * 6);
            GetModifiedVertices(ref vertices, offset);
            return vertices;
        }

        /// <summary>
        /// Converts m_clamp to mesh units: x becomes the width cut from the left, y the width cut
        /// from the right, and z and w the same for height. Each quad is then shifted by rightCut *
        /// offset.y - leftCut * offset.x horizontally, and likewise vertically. Example: width 100
        /// with kept band 0.2..0.7 gives cuts of 20 and 30, so offset (1,0,0,0) moves every piece
        /// 20 units left. Calling again without a fresh Read scales and shifts a second time.
        /// </summary>
        public void GetModifiedVertices(ref List<UIVertex> output, Vector4 offset) {
            m_clamp.x *= (m_globalSize.y - m_globalSize.x);
            m_clamp.y = 1f - m_clamp.y;
            m_clamp.y *= (m_globalSize.y - m_globalSize.x);
            m_clamp.z *= (m_globalSize.w - m_globalSize.z);
            m_clamp.w = 1f - m_clamp.w;
            m_clamp.w *= (m_globalSize.w - m_globalSize.z);

            output.Clear();
            for (int i = 0; i < m_lastIndex; i++) {
                if (m_lastIndex <= i) Debug.Log(m_lastIndex + " " + i);
                // AddRange copies the structs out of each quad's internal array; only active quads
                // are written.
                output.AddRange(m_quads[i].GetListOfVertices(m_clamp.y * offset.y - m_clamp.x * offset.x, m_clamp.w * offset.w - m_clamp.z * offset.z));
            }
        }

        /// <summary>
        /// With clockWise true both band edges are cut through SplitVerticaly, otherwise through
        /// SplitHorizontaly.
        /// </summary>
        void Split(float from, float to, bool clockWise) {
            if (clockWise) {
                SplitVerticaly(from);
                SplitVerticaly(to);
            } else {
                SplitHorizontaly(from);
                SplitHorizontaly(to);
            }
        }

        /// <summary>
        /// Cuts every active quad whose range contains value into two; values at or outside 0 and 1
        /// do nothing. count is taken before the loop so pieces made in this pass are not cut
        /// again. The spare fetched for a quad that doesn't span value stays at m_lastIndex and is
        /// handed out again on the next iteration.
        /// </summary>
        public void SplitHorizontaly(float value) {
            int count = m_lastIndex;
            if (value > 0 && value < 1) {
                for (int i = 0; i < count; i++) {
                    Quad newQuad = GetNewQuad();
                    if (m_quads[i].SplitHorizontally(value, ref newQuad)) {
                        m_lastIndex++;
                    }
                }
            }

        }

        /// <summary>
        /// Same pooling as SplitHorizontaly, but each quad is cut across its other axis.
        /// </summary>
        public void SplitVerticaly(float value) {
            int count = m_lastIndex;
            if (value > 0 && value < 1) {
                for (int i = 0; i < count; i++) {
                    Quad newQuad = GetNewQuad();
                    if (m_quads[i].SplitVertically(value, ref newQuad)) {
                        m_lastIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// The from edge uses inverted and the to edge the opposite flag, so the two calls move
        /// opposite sides of the quads.
        /// </summary>
        void Clamp(float from, float to, bool clockWise, bool inverted) {
            if (clockWise) {
                ClampVerticaly(from, inverted);
                ClampVerticaly(to, !inverted);
            } else {
                ClampHorizontaly(from, inverted);
                ClampHorizontaly(to, !inverted);
            }
        }

        /// <summary>
        /// Moves one side of each spanning quad onto value, changing positions only, so texture
        /// coordinates stay and the image is squashed; the pool does not grow.
        /// </summary>
        public void ClampHorizontaly(float value, bool fromTop) {
            int count = m_lastIndex;
            if (value > 0 && value < 1) {
                for (int i = 0; i < count; i++) {
                    m_quads[i].ClampVertically(value, fromTop);
                }
            }
        }

        /// <summary>
        /// Counterpart of ClampHorizontaly on the other quad axis.
        /// </summary>
        public void ClampVerticaly(float value, bool fromRight) {
            int count = m_lastIndex;
            if (value > 0 && value < 1) {
                for (int i = 0; i < count; i++) {
                    m_quads[i].ClampHorizontally(value, fromRight);
                }
            }
        }

        /// <summary>
        /// Tolerance in normalized units when comparing quad bounds with band edges, so a piece
        /// whose edge ends a rounding error past a cut is still classed by that cut.
        /// </summary>
        const float MARGIN = 0.001f;

        /// <summary>
        /// Filters quads by their normalized y bounds: without inverted only quads inside from..to
        /// survive, with inverted those inside are dropped. clipUV chooses between cutting quads at
        /// the edges, which keeps the texture mapping, and squeezing them, which stretches it.
        /// </summary>
        public void RemoveHorizontal(float from, float to, bool inverted, bool loop, bool clipUV = true) {
            if (from == to) return;

            // A looping range that wraps past 1 becomes its complement: from 0.8 to 0.2 turns into
            // 0.2..0.8 with inverted flipped, so the middle is dropped and the parts above 0.8 and
            // below 0.2 remain.
            if (loop && from > to) {
                float tmp = from;
                from = to;
                to = tmp;
                inverted = !inverted;
            }

            // Only a single kept band narrows m_clamp, and repeated calls intersect: keeping
            // 0.1..0.9 then 0.3..1 leaves 0.3..0.9.
            if (!inverted && !loop) {
                m_clamp.z = Mathf.Max(m_clamp.z, from);
                m_clamp.w = Mathf.Min(m_clamp.w, to);
            }

            if (clipUV)
                Split(from, to, m_clockWise);
            else
                Clamp(from, to, m_clockWise, inverted);

            Quad q;
            if (inverted) {
                // Walks from the end because RemoveQuadAt only shifts quads after the removed
                // index.
                for (int i = m_lastIndex - 1; i >= 0; i--) {
                    q = m_quads[i];
                    if (q.m_maxY <= to + MARGIN && q.m_minY >= from - MARGIN)
                        RemoveQuadAt(i);
                }
            } else {
                for (int i = m_lastIndex - 1; i >= 0; i--) {
                    q = m_quads[i];
                    // Drops any quad that reaches past either band edge by at least MARGIN.
                    if (q.m_maxY >= to + MARGIN || q.m_minY <= from - MARGIN)
                        RemoveQuadAt(i);
                }
            }
        }


        /// <summary>
        /// Same procedure as RemoveHorizontal on the x bounds, recording the kept band in m_clamp.x
        /// and m_clamp.y and taking the split axis from the opposite winding flag.
        /// </summary>
        public void RemoveVertical(float from, float to, bool inverted, bool loop, bool clipUV = true) {
            if (from == to) return;

            if (loop && from > to) {
                float tmp = from;
                from = to;
                to = tmp;
                inverted = !inverted;
            }

            if (!inverted && !loop) {
                m_clamp.x = Mathf.Max(m_clamp.x, from);
                m_clamp.y = Mathf.Min(m_clamp.y, to);
            }

            if (clipUV)
                Split(from, to, !m_clockWise);
            else
                Clamp(from, to, !m_clockWise, inverted);

            Quad q;
            if (inverted) {
                for (int i = m_lastIndex - 1; i >= 0; i--) {
                    q = m_quads[i];
                    if (q.m_maxX <= to + MARGIN && q.m_minX >= from - MARGIN)
                        RemoveQuadAt(i);
                }
            } else {
                for (int i = m_lastIndex - 1; i >= 0; i--) {
                    q = m_quads[i];
                    if (q.m_maxX >= to + MARGIN || q.m_minX <= from - MARGIN)
                        RemoveQuadAt(i);
                }
            }
        }

        /// <summary>
        /// One quad as six vertices, with bounds normalized against the whole mesh so they compare
        /// directly with band values.
        /// </summary>
        class Quad {
            /// <summary>
            /// Slot layout of the two triangles (0,1,2) and (3,4,5); slot 3 repeats the top-right
            /// corner and slot 5 the bottom-left.
            /// </summary>
            const int BOTTOMLEFT = 0;
            const int TOPLEFT = 1;
            const int TOPRIGHT = 2;
            const int TOPRIGHT2 = 3;
            const int BOTTOMRIGHT = 4;
            const int BOTTOMLEFT2 = 5;

            /// <summary>
            /// Builds an empty spare whose vertices stay default until a split fills it through
            /// Init.
            /// </summary>
            public Quad(bool clockWise, Vector4 globalSize) {
                m_clockWise = clockWise;
                m_globalSize = globalSize;
            }

            public Quad(ref List<UIVertex> vertices, int startIndex, bool clockWise, Vector4 globalSize) {
                m_clockWise = clockWise;
                m_globalSize = globalSize;
                for (int i = 0; i < 6; i++) {
                    m_vertices[i] = vertices[startIndex + i];
                }
                CalculateMinMax();
            }

            public void Init(ref List<UIVertex> vertices, int startIndex, bool clockWise, Vector4 globalSize) {
                m_clockWise = clockWise;
                m_globalSize = globalSize;
                for (int i = 0; i < 6; i++) {
                    m_vertices[i] = vertices[startIndex + i];
                }
                CalculateMinMax();
            }

            /// <summary>
            /// Loads a split piece from the scratch buffer; elements are copied, so the buffer can
            /// be refilled afterwards.
            /// </summary>
            void Init(ref UIVertex[] vertices, bool clockWise, Vector4 globalSize) {
                m_clockWise = clockWise;
                m_globalSize = globalSize;
                for (int i = 0; i < 6; i++) {
                    m_vertices[i] = vertices[i];
                }
                CalculateMinMax();
            }

            /// <summary>
            /// Bounds come from slots 0 to 2, three corners that together reach both x extremes and
            /// both y extremes of an axis-aligned quad; they are then mapped against the mesh box
            /// through Normalized.
            /// </summary>
            void CalculateMinMax() {
                m_minX = float.MaxValue;
                m_maxX = float.MinValue;
                m_minY = float.MaxValue;
                m_maxY = float.MinValue;

                Vector3 v;
                for (int i = 0; i < 3; i++) {
                    v = m_vertices[i].position;
                    if (v.x < m_minX) m_minX = v.x;
                    if (v.x > m_maxX) m_maxX = v.x;
                    if (v.y < m_minY) m_minY = v.y;
                    if (v.y > m_maxY) m_maxY = v.y;
                }
                m_minX = m_minX.Normalized(m_globalSize.x, m_globalSize.y);
                m_maxX = m_maxX.Normalized(m_globalSize.x, m_globalSize.y);
                m_minY = m_minY.Normalized(m_globalSize.z, m_globalSize.w);
                m_maxY = m_maxY.Normalized(m_globalSize.z, m_globalSize.w);
            }


            /// <summary>
            /// Adds the offset to the stored vertices permanently and returns the internal array
            /// itself.
            /// </summary>
            public UIVertex[] GetListOfVertices(float xOffset, float yOffset) {
                UIVertex vtx;
                for (int i = 0; i < 6; i++) {
                    vtx = m_vertices[i];
                    vtx.position.x += xOffset;
                    vtx.position.y += yOffset;
                    m_vertices[i] = vtx;
                }

                return m_vertices;
            }

            /// <summary>
            /// Uses the x range when clockWise is true and the y range otherwise, rejects values
            /// outside it, and re-expresses an accepted value relative to this quad's own range for
            /// use as the interpolation factor along its edges.
            /// </summary>
            bool GetNormalizedValue(float value, bool clockWise, out float normalizedValue) {
                float min, max;
                if (clockWise) {
                    min = m_minX;
                    max = m_maxX;
                } else {
                    min = m_minY;
                    max = m_maxY;
                }

                normalizedValue = 0;

                if (value < min || value > max)
                    return false;

                normalizedValue = value.Normalized(min, max);

                return true;

            }

            /// <summary>
            /// This quad keeps the part from the cut to its top edge, its bottom corners moved to
            /// the cut points on the left and right edges; the part from the old bottom edge to the
            /// cut goes into quad. Nothing changes when value lies outside the quad.
            /// </summary>
            public bool SplitHorizontally(float value, ref Quad quad) {
                float normalizedTo;

                if (!GetNormalizedValue(value, m_clockWise, out normalizedTo))
                    return false;

                UIVertex vBLtoP, vBRtoP, vTRtoP, vTLtoP, vBLtoTL, vBRtoTR;

                vTLtoP = m_vertices[TOPLEFT];
                vBLtoP = m_vertices[BOTTOMLEFT];
                vTRtoP = m_vertices[TOPRIGHT2];
                vBRtoP = m_vertices[BOTTOMRIGHT];

                vBLtoTL = Lerp(vBLtoP, vTLtoP, normalizedTo);
                vBRtoTR = Lerp(vBRtoP, vTRtoP, normalizedTo);

                // Slot 5 duplicates slot 0 and must move with it.
                m_vertices[BOTTOMLEFT] = vBLtoTL;
                m_vertices[BOTTOMRIGHT] = vBRtoTR;
                m_vertices[BOTTOMLEFT2] = vBLtoTL;
                
                CalculateMinMax();

                // The scratch buffer is created on the first split and refilled afterwards, so
                // repeated splits don't allocate.
                if (m_buffer == null) {
                    m_buffer = new UIVertex[]{
                    vBLtoP,
                    vBLtoTL,
                    vBRtoTR,
                    vBRtoTR,
                    vBRtoP,
                    vBLtoP
                };
                } else {
                    m_buffer[BOTTOMLEFT] = vBLtoP;
                    m_buffer[TOPLEFT] = vBLtoTL;
                    m_buffer[TOPRIGHT] = vBRtoTR;
                    m_buffer[TOPRIGHT2] = vBRtoTR;
                    m_buffer[BOTTOMRIGHT] = vBRtoP;
                    m_buffer[BOTTOMLEFT2] = vBLtoP;
                }

                quad.Init(ref m_buffer, m_clockWise, m_globalSize);

                return true;
            }

            /// <summary>
            /// Cuts across the other axis, mirroring the factor (t becomes 1 - t) for clockwise
            /// winding. This quad keeps the left part with its right corners moved to the cut, and
            /// quad gets the part from the cut to the old right edge.
            /// </summary>
            public bool SplitVertically(float value, ref Quad quad) {
                float normalizedTo;
                if (!GetNormalizedValue(value, !m_clockWise, out normalizedTo))
                    return false;

                if (m_clockWise) {
                    normalizedTo = 1 - normalizedTo;
                }

                UIVertex vBLtoP, vBRtoP, vTRtoP, vTLtoP, vTLtoTR, vBLtoBR;

                vTLtoP = m_vertices[TOPLEFT];
                vBLtoP = m_vertices[BOTTOMLEFT];
                vTRtoP = m_vertices[TOPRIGHT2];
                vBRtoP = m_vertices[BOTTOMRIGHT];

                vTLtoTR = Lerp(vTLtoP, vTRtoP, normalizedTo);
                vBLtoBR = Lerp(vBLtoP, vBRtoP, normalizedTo);

                m_vertices[TOPRIGHT] = vTLtoTR;
                m_vertices[TOPRIGHT2] = vTLtoTR;
                m_vertices[BOTTOMRIGHT] = vBLtoBR;
                
                CalculateMinMax();

                if (m_buffer == null) {
                    m_buffer = new UIVertex[]{
                    vBLtoBR,
                    vTLtoTR,
                    vTRtoP,
                    vTRtoP,
                    vBRtoP,
                    vBLtoBR
                };
                } else {
                    m_buffer[BOTTOMLEFT] = vBLtoBR;
                    m_buffer[TOPLEFT] = vTLtoTR;
                    m_buffer[TOPRIGHT] = vTRtoP;
                    m_buffer[TOPRIGHT2] = vTRtoP;
                    m_buffer[BOTTOMRIGHT] = vBRtoP;
                    m_buffer[BOTTOMLEFT2] = vBLtoBR;
                }

                quad.Init(ref m_buffer, m_clockWise, m_globalSize);

                return true;
            }

            /// <summary>
            /// Moves the top or bottom corners onto the cut line found on the left and right edges,
            /// changing positions only.
            /// </summary>
            public void ClampVertically(float value, bool fromTop) {
                float normalizedTo;
                if (!GetNormalizedValue(value, m_clockWise, out normalizedTo))
                    return;

                Vector3 v1 = Vector3.Lerp(m_vertices[BOTTOMLEFT].position, m_vertices[TOPLEFT].position, normalizedTo);
                Vector3 v2 = Vector3.Lerp(m_vertices[BOTTOMRIGHT].position, m_vertices[TOPRIGHT].position, normalizedTo);
                if (fromTop) {
                    m_vertices[TOPLEFT].position = v1;
                    m_vertices[TOPRIGHT2].position = v2;
                    m_vertices[TOPRIGHT].position = v2;
                } else {
                    m_vertices[BOTTOMLEFT].position = v1;
                    m_vertices[BOTTOMRIGHT].position = v2;
                    m_vertices[BOTTOMLEFT2].position = v1;
                }

                CalculateMinMax();
            }

            /// <summary>
            /// Moves the left or right corners onto the cut found along the bottom and top edges,
            /// positions only; the left side moves when fromRight equals the clockwise flag.
            /// </summary>
            public void ClampHorizontally(float value, bool fromRight) {
                float normalizedTo;
                if (!GetNormalizedValue(value, !m_clockWise, out normalizedTo))
                    return;

                if (m_clockWise) {
                    normalizedTo = 1 - normalizedTo;
                }

                Vector3 v1 = Vector3.Lerp(m_vertices[BOTTOMLEFT].position, m_vertices[BOTTOMRIGHT].position, normalizedTo);
                Vector3 v2 = Vector3.Lerp(m_vertices[TOPLEFT].position, m_vertices[TOPRIGHT].position, normalizedTo);

                if (!(fromRight ^ m_clockWise)) {
                    m_vertices[BOTTOMLEFT].position = v1;
                    m_vertices[BOTTOMLEFT2].position = v1;
                    m_vertices[TOPLEFT].position = v2;
                } else {
                    m_vertices[TOPRIGHT].position = v2;
                    m_vertices[TOPRIGHT2].position = v2;
                    m_vertices[BOTTOMRIGHT].position = v1;
                }

                CalculateMinMax();
            }

            /// <summary>
            /// Interpolates position, both UV channels and color; normal and tangent come from the
            /// first vertex.
            /// </summary>
            private UIVertex Lerp(UIVertex from, UIVertex to, float value) {
                return new UIVertex() {
                    position = Vector3.Lerp(from.position, to.position, value),
                    normal = from.normal,
                    tangent = from.tangent,
                    uv0 = Vector2.Lerp(from.uv0, to.uv0, value),
                    uv1 = Vector2.Lerp(from.uv1, to.uv1, value),
                    color = Color32.Lerp(from.color, to.color, value)
                };
            }

            public UIVertex[] m_vertices = new UIVertex[6];

            UIVertex[] m_buffer;
            /// <summary>
            /// Normalized bounds, recomputed after every change; the removal passes read them.
            /// </summary>
            public float m_minX, m_minY, m_maxX, m_maxY;

            bool m_clockWise;
            Vector4 m_globalSize;

        }
    }
}
