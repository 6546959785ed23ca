/*
 * Scales UI vertices about the centre of their bounding box by a zoom factor chosen between a
 * minimum and a maximum and weighted by meshScale.
 */
namespace LannoRen.AiEffects {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using LannoRen.AiTweens;

    [System.Serializable]
    public class Zoom : Effect {

        [SerializeField]
        float m_MinZoom = 1, m_MaxZoom = 1.2f;

        /// <summary>
        /// After GetRatio the value blends the two zooms: 0.5 with the defaults gives 1.1. The
        /// excess over 1 is then scaled by meshScale, so meshScale 0.5 turns 1.1 into 1.05. A
        /// factor of exactly 1 leaves verts untouched, and 0 empties the list.
        /// </summary>
        public void ApplyEffect(List<UIVertex> verts, float value, float meshScale) {
            int vertsCount = verts.Count;
            if (vertsCount > 0) {
                GetRatio(ref value);
                value = m_MinZoom * (1 - value) + m_MaxZoom * value;
                value = 1 + (value - 1) * meshScale;
                if (value == 1) return;
                if (value == 0) {
                    verts.Clear();
                    return;
                }
                UIVertex vertex;
                Vector3 v, center;
                float minx = float.MaxValue;
                float maxx = float.MinValue;
                float miny = float.MaxValue;
                float maxy = float.MinValue;
                for (int i = 0; i < vertsCount; i++) {
                    vertex = verts[i];
                    verts[i] = vertex;
                    if (vertex.position.x < minx) minx = vertex.position.x;
                    if (vertex.position.x > maxx) maxx = vertex.position.x;
                    if (vertex.position.y < miny) miny = vertex.position.y;
                    if (vertex.position.y > maxy) maxy = vertex.position.y;
                }
                // Scaling about the box centre keeps the mesh centred while it grows or shrinks.
                center = new Vector3(minx + maxx, miny + maxy, 0) * 0.5f;
                for (int i = 0; i < vertsCount; i++) {
                    vertex = verts[i];
                    v = vertex.position;
                    v = (v - center) * value + center;
                    vertex.position = v;
                    verts[i] = vertex;
                }
            }
        }
    }
}
