/*
 * Keeps an anchor's internal name and derives a shorter alias from it by deleting underscores and
 * position words. The result is cached until the name or the leaveCoordinates flag changes.
 */
namespace Customization
{
    using System;
    using UnityEngine;

    [Serializable]
    public class AnchorAlias
    {
        [SerializeField, HideInInspector]
        private bool m_leaveCoordinates;
        private string m_alias;
        [HideInInspector, SerializeField]
        private string m_internalAlias = "none";

        public bool leaveCoordinates
        {
            get
            {
                return this.m_leaveCoordinates;
            }
            set
            {
                bool m_leaveCoordinates = this.m_leaveCoordinates;
                this.m_leaveCoordinates = value;
                // Only a real change clears the cached alias.
                if (value != m_leaveCoordinates)
                {
                    this.m_alias = null;
                }
            }
        }

        public string alias
        {
            get
            {
                // The cache is not serialized, and an empty result counts as unset, so the alias
                // is rebuilt after loading or whenever stripping leaves nothing.
                if (string.IsNullOrEmpty(this.m_alias))
                {
                    string m_internalAlias = this.m_internalAlias;
                    // Underscores go first so the words join: "wheel_front_left" becomes
                    // "wheelfrontleft", then "wheelleft", then "wheel". Words are removed as
                    // substrings anywhere in the name, with case sensitivity.
                    m_internalAlias = m_internalAlias.Replace("_", string.Empty);
                    if (!this.m_leaveCoordinates)
                    {
                        m_internalAlias = m_internalAlias.Replace("front", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("bottom", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("top", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("left", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("right", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("middle", string.Empty);
                        m_internalAlias = m_internalAlias.Replace("center", string.Empty);
                    }
                    this.m_alias = m_internalAlias;
                }
                return this.m_alias;
            }
        }

        public string internalAlias
        {
            get
            {
                return this.m_internalAlias;
            }
            set
            {
                this.m_internalAlias = value;
                this.m_alias = null;
            }
        }
    }
}
