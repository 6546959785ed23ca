/*
 * Displays m_floatValue through a zero-padded format with a chosen decimal separator and a
 * postfix; setting Value or Postfix rebuilds the text, and OnEnable builds the format first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.Layout
{
    [AddComponentMenu("AI/Text/Float Text", 15)]
    public class FloatText : Text
    {
        [SerializeField]
        protected float m_floatValue;
        [SerializeField]
        protected char m_separator = ',';
        protected string m_format = string.Empty;
        [SerializeField]
        [Range(0, 20)]
        protected int m_leadingZeros = 1;
        [SerializeField]
        [Range(0, 20)]
        protected int m_decimalPlaces = 1;
        [SerializeField]
        protected string m_postfix = string.Empty;

        private int layoutRebuildMark;

        public float Value
        {
            get { return m_floatValue; }
            set
            {
                if (m_floatValue == value)
                    return;
                m_floatValue = value;
                UpdateText();
            }
        }

        public string Postfix { get { return m_postfix; } set { if (m_postfix == value) return; m_postfix = value; UpdateText(); } }
        /// <summary>
        /// While playing, only the first two calls reach Text.SetLayoutDirty; the counter is never
        /// reset, so later calls are dropped. In the editor outside play mode every call passes.
        /// </summary>
        public override void SetLayoutDirty()
        {
            if (layoutRebuildMark < 2 || !Application.isPlaying)
            {
                base.SetLayoutDirty();
                layoutRebuildMark++;
            }
        }
        protected virtual void UpdateText()
        {
            // Example: 3.5 with format "00.0" and separator ',' gives "03,5" before the postfix is
            // appended.
            var txt = m_floatValue.ToString(m_format);
            if (m_separator != '.')
            {
                txt = txt.Replace('.', m_separator);
            }

            text = txt + m_postfix;
        }

        protected virtual void UpdateFormat()
        {
            // m_leadingZeros 2 with m_decimalPlaces 1 gives "00.0"; with zero decimal places no
            // point is added.
            m_format = new string('0', m_leadingZeros);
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
    }
}
