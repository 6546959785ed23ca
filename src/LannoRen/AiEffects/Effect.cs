/*
 * Animates UI vertex lists with a stack of ScriptableObject effects driven by one progress value.
 * EffectMixerOptions can flip the value to 1 - value before handing the list to an EffectsMixer.
 * The mixer runs the geometry effects in list order on the same vertex list, choosing each
 * effect's method by its runtime type, and stops once the list is empty. Each effect first remaps
 * the value through its own timeRatio curve. Aberration adds shifted, tinted copies of the
 * vertices, ClipAndOffset and MiddleClipping cut the quads with QuadHelper, and CanvasAlpha only
 * feeds the separate alpha product.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
namespace LannoRen.AiEffects
{
    public abstract class Effect : ScriptableObject
    {

        [NonSerialized]
        public bool showEditor = false;

        public AnimationCurve timeRatio = AnimationCurve.Linear(0,0,1,1);

        /// <summary>
        /// Remaps progress through the curve in place. The default linear 0 to 1 curve leaves
        /// values in that range unchanged.
        /// </summary>
        public void GetRatio(ref float t) { t = timeRatio.Evaluate(t); }


    }


    [Serializable]
    public class EffectMixerOptions
    {

        public EffectsMixer effectToApply;

        [SerializeField]
        public bool reverted = false;

        [SerializeField]
        bool m_chunky = false;
        [SerializeField]
        float m_chunkyValue = 0;
        [SerializeField]
        bool m_clipUV = true;
        public float meshScale = 1;

        public float chunkyValue { get { return m_chunkyValue; } set { m_chunkyValue = value; } }
        public bool isChunky { get { return m_chunky; } set { m_chunky = value; } }
        public bool clipUV {  get { return m_clipUV; } set { m_clipUV = value; } }

        public void ApplyEffect(List<UIVertex> output, float value)
        {
            if (effectToApply != null)
            {
                // reverted plays the effect backwards: a value of 0.2 reaches the mixer as 0.8.
                effectToApply.ApplyEffect(output, reverted ? 1 - value : value, meshScale, clipUV);
            }
        }

    }

    public class EffectsMixer : ScriptableObject
    {
        public enum MaterialNeeded { NONE, ADDITIVE }
        public MaterialNeeded materialNeeded
        {
            // ADDITIVE as soon as any Aberration is present, which suits the overlapping colored
            // copies that effect adds. NONE otherwise.
            get
            {
                MaterialNeeded retavl = MaterialNeeded.NONE;

               for (int i = 0; i < effects.Count; i++)
                {
                    Effect effect = effects[i];

                    if(effect is Aberration)
                    {
                        retavl = MaterialNeeded.ADDITIVE;
                        break;
                    }

                }


                return retavl;
            }
        }

        public float uniformTweenShiftScale = -0.1f;

        [SerializeField]
        public List<Effect> effects = new List<Effect>();
		[NonSerialized]
		public List<ISetDirty> setDirtyList = new List<ISetDirty>();

		public virtual void ApplyEffect(Graphic graphic, float value)
		{
		}




		/// <summary>
		/// Effects run in list order on one shared list, so each sees the output of those before
		/// it. A ClipAndOffset that clears the list ends the loop for the rest. CanvasAlpha and
		/// unknown effect types are skipped here.
		/// </summary>
		public virtual void ApplyEffect(List<UIVertex> output, float value, float meshScale, bool clipUV)
		{
			for(int i = 0; i < effects.Count; i++)
			{
				if(output.Count == 0)
				{

					break;
				}

				Effect effect = effects[i];

				if(effect is Aberration)
				{
					(effect as Aberration).ApplyEffect(output, value, meshScale);
				}
				else if(effect is ClipAndOffset)
				{
					(effect as ClipAndOffset).ApplyEffect(output, value, meshScale, clipUV);
				}
				else if(effect is MiddleClipping)
				{
					(effect as MiddleClipping).ApplyEffect(output, value, meshScale);
				}
				else if(effect is Zoom)
				{
					(effect as Zoom).ApplyEffect(output, value, meshScale);
				}

			}
		}

        /// <summary>
        /// Multiplies the results of all CanvasAlpha effects, giving 1 when there are none. Two
        /// effects giving 0.5 each yield 0.25.
        /// </summary>
        public virtual float AlphaEffect(float value)
        {
            float retavl = 1;

            for (int i = 0; i < effects.Count; i++)
            {
                Effect effect = effects[i];
                if (effect is CanvasAlpha)
                {
                    retavl *= (effect as CanvasAlpha).AlphaEffect(value);
                }
            }

            return retavl;
        }



    }


    [Serializable]
    public class Aberration : Effect
    {
        /// <summary>
        /// Each table is channel tints for the forward copy, the backward copy and the original
        /// vertices, in that order.
        /// </summary>
        public static Color[] GreenAberration = new Color[] { Color.red, Color.blue, Color.green };
        public static Color[] BlueAberration = new Color[] { Color.green, Color.red, Color.blue };
        public static Color[] RedAberration = new Color[] { Color.blue, Color.green, Color.red };


        public AberrationType abberationType;

        [SerializeField]
        public Vector2 m_MinEffectDistance = new Vector2(2, 0);
        [SerializeField]
        public Vector2 m_MaxEffectDistance = new Vector2(5, 0);



        /// <summary>
        /// Returns null for any value not covered by the three cases.
        /// </summary>
        public static Color[] GetColors(AberrationType abberationType)
        {
            switch (abberationType)
            {
                case AberrationType.GREEN: return GreenAberration;
                case AberrationType.BLUE: return BlueAberration;
                case AberrationType.RED: return RedAberration;
            }

            return null;
        }


        /// <summary>
        /// Interpolates an offset between the min and max distances and scales it by meshScale.
        /// When the offset is non-zero, it adds a copy of every vertex shifted by +offset and
        /// another shifted by -offset, then recolors the originals, so 4 vertices become 12. A zero
        /// offset leaves the list unchanged.
        /// </summary>
        public void ApplyEffect(List<UIVertex> verts, float value, float meshScale)
        {
            if (verts.Count > 0)
            {

                GetRatio(ref value);

                Vector2 effectVector = m_MinEffectDistance * (1 - value) + m_MaxEffectDistance * value;
                effectVector *= meshScale;




                float aditX = effectVector.x;
                float aditY = effectVector.y;

                UIVertex t;
                Vector3 p;

                int n0 = 0;
                int c = verts.Count;

                if (aditX != 0 || aditY != 0)
                {
                    int sizeCap = verts.Count * 3;
                    // Reserves room for the tripled list so the two append loops don't regrow it.
                    if (verts.Capacity < sizeCap) { verts.Capacity = sizeCap; }

                    Color[] colors = GetColors(abberationType);

                    {
                        // All three tints come from the first vertex's color, so per-vertex color
                        // differences are replaced by that one color.
                        Color baseCollor = verts[0].color;

                        Color n;
                        Color p1;
                        Color p2;

                        n = p1 = p2 = baseCollor;

                        n *= colors[0];
                        p1 *= colors[1];
                        p2 *= colors[2];
                        // The originals keep 80% of their alpha at value 0 and rise to full alpha
                        // at value 1.
                        p2.a *= value * 0.2f + 0.8f;

                        {

                            // c was captured before appending, so these loops copy only the
                            // original vertices and never the new ones.
                            for (int i = n0; i < c; i++)
                            {
                                t = verts[i];
                                p = t.position;
                                p.x += aditX;
                                p.y += aditY;
                                t.position = p;
                                t.color = n;
                                verts.Add(t);
                            }

                        }

                        {
                            for (int i = n0; i < c; i++)
                            {
                                t = verts[i];
                                p = t.position;
                                p.x -= aditX;
                                p.y -= aditY;
                                t.position = p;
                                t.color = p1;
                                verts.Add(t);
                            }
                        }


                        for (int i = n0; i < c; i++)
                        {
                            t = verts[i];
                            t.color = p2;
                            verts[i] = t;

                        }

                    }



                }




            }
        }

    }

    public class CanvasAlpha : Effect
    {
		float m_MinAlpha = 0;
		float m_MaxAlpha = 1;

        /// <summary>
        /// Lerp clamps, so the result stays between m_MinAlpha and m_MaxAlpha even if the curve
        /// overshoots.
        /// </summary>
        public float AlphaEffect(float value)
        {
            GetRatio(ref value);
            return Mathf.Lerp(m_MinAlpha, m_MaxAlpha, value);
        }


    }


    [Serializable]
    public class ClipAndOffset : Effect
    {
        [SerializeField]
		Vector4 m_MinClipping = new Vector4(0, 0, 1, 0);
		[SerializeField]
        Vector4 m_MaxClipping = new Vector4(1, 0, 1, 0);
        [SerializeField]
        Vector3 m_MinOffset = new Vector3(-0.5f, 0, 0);
        [SerializeField]
        Vector3 m_MaxOffset = new Vector3(0, 0, 0);


        QuadHelper quadHelper = new QuadHelper();



        /// <summary>
        /// Clamps x and z to 0..1, and y and w to between 0 and x or z respectively.
        /// </summary>
        public static void ClipClampV4(ref Vector4 vec)
        {
            vec.x = Mathf.Clamp01(vec.x);
            vec.y = Mathf.Clamp(vec.y, 0, vec.x);
            vec.z = Mathf.Clamp01(vec.z);
            vec.w = Mathf.Clamp(vec.w, 0, vec.z);
        }

        /// <summary>
        /// Lerps two clip ranges: (y0, x0) from the x/y components, passed to RemoveVertical, and
        /// (y1, x1) from z/w, passed to RemoveHorizontal. With the default fields at value 0.5 this
        /// gives x0 = 0.5, y0 = 0, x1 = 1, y1 = 0. The offset is (-0.25, 0, 0) times meshScale, and
        /// only the vertical cut runs.
        /// </summary>
        public void ApplyEffect(List<UIVertex> verts, float value, float meshScale, bool clipUV)
        {
            int count = verts.Count;

            if (count > 0)
            {

                GetRatio(ref value);

                float x0 = Mathf.Lerp(m_MinClipping.x, m_MaxClipping.x, value);
                float y0 = Mathf.Lerp(m_MinClipping.y, m_MaxClipping.y, value);

                float x1 = Mathf.Lerp(m_MinClipping.z, m_MaxClipping.z, value);
                float y1 = Mathf.Lerp(m_MinClipping.w, m_MaxClipping.w, value);

                UIVertex t;




                // An empty range on either axis hides the mesh and the list is cleared. With the
                // defaults at value 0, x0 = y0 = 0, so the check fails and nothing is drawn.
                if (y0 < x0 && y1 < x1)
                {



                    // The clamp stops the min offset from being weighted negatively when the curve
                    // pushes value above 1.
                    Vector3 adit = m_MinOffset * Mathf.Clamp(1 - value, 0, 1000) + m_MaxOffset * value;

                    adit *= meshScale;

                    for (int i = 0; i < count; i++)
                    {
                        t = verts[i];
                        t.position += adit;
                        verts[i] = t;
                    }



                    // A range covering the full 0..1 span on both axes needs no cutting, so only
                    // the offset is applied.
                    if (y0 <= 0 && x0 >= 1 && y1 <= 0 && x1 >= 1)
                    { return; }

                    quadHelper.Read(verts);



                    if (y0 > 0 || x0 < 1) { quadHelper.RemoveVertical(y0, x0, false, false, clipUV); }
                    if (y1 > 0 || x1 < 1) { quadHelper.RemoveHorizontal(y1, x1, false, false, clipUV); }


                    quadHelper.GetModifiedVertices(ref verts, Vector4.zero);





                }
                else
                {
                    verts.Clear();
                }




            }
        }
    }

    [Serializable]
    public class MiddleClipping : Effect
    {
        [SerializeField]
        bool m_inverted = false;
        [SerializeField]
        bool m_vertical = false;
        [SerializeField]
        bool m_loop = false;
        [SerializeField]
        float m_length = 0.5f;

        /// <summary>
        /// Scales progress by 1 + m_length * meshScale so the window [value - m_length, value] can
        /// sweep fully past the mesh. With length 0.5 and meshScale 1, a value of 1 becomes 1.5,
        /// giving the window [1.0, 1.5]. A value of 0 gives [-0.5, 0].
        /// </summary>
        public void ApplyEffect(List<UIVertex> verts, float value, float meshScale)
        {
            if (verts.Count == 0 || m_length == 0) { return; }

            GetRatio(ref value);

            value *= (1 + m_length * meshScale);

            // A fresh helper is made on each call, while ClipAndOffset reuses one helper field.
            QuadHelper helper = new QuadHelper();
            helper.Read(verts);

            if (m_vertical)
                helper.RemoveVertical(value - m_length, value, m_inverted, m_loop, true);
            else
                helper.RemoveHorizontal(value - m_length, value, m_inverted, m_loop, true);

            helper.GetModifiedVertices(ref verts, Vector4.zero);
        }
    }


}
