/*
 * Caches the Temp and Player layer indices from name lookups; 0 marks an unresolved cache, so a
 * layer index of 0 is looked up again on every read.
 */
using UnityEngine;

namespace Customization
{
    public static class LayerHelper
    {
        private static LayerMask m_temp = 0;
        private static LayerMask m_player = 0;

        public static LayerMask Temp { get { if (m_temp == 0) m_temp = LayerMask.NameToLayer("Temp"); return m_temp; } }
        public static LayerMask Player { get { if (m_player == 0) m_player = LayerMask.NameToLayer("Player"); return m_player; } }
    }
}
