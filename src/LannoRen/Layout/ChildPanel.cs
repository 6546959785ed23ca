/*
 * Holds one child entry of a panel layout, with its own activation and deactivation delays and
 * flags. Entries can be ordered three ways: by total activation delay including the panel's own,
 * by deactivation delay alone, and through CompareTo by a banded sort key.
 */
using UnityEngine;

namespace LannoRen.Layout
{
    [System.Serializable]
    public class ChildPanel : System.IComparable<ChildPanel>
    {
        public bool invert;
        public Panel panel;
        public float activateDelay;
        public float deactivateDelay;
        public bool activate = true;
        public bool deactivate = true;

        public ChildPanel(Panel panel)
        {
            this.panel = panel;
        }

        public float totalActivationDelay
        {
            get { return panel != null ? activateDelay + panel.activationDelay : activateDelay; }
        }

        public string name
        {
            get { return panel == null ? "null" : panel.name; }
        }

        public int CompareActivateDelay(ChildPanel other)
        {
            return totalActivationDelay.CompareTo(other.totalActivationDelay);
        }

        public int CompareDeactivateDelay(ChildPanel other)
        {
            return deactivateDelay.CompareTo(other.deactivateDelay);
        }

        /// <summary>
        /// Builds the default sort key in bands. Activating entries sort by activateDelay and
        /// non-activating ones by 100 plus deactivateDelay. Inverted deactivating ones sort by 1000
        /// plus deactivateDelay, inverted non-deactivating ones at 2000 (2010 without a panel), and
        /// entries with neither flag last at 10000. The bands stay apart only while delays are
        /// smaller than the gaps between them.
        /// </summary>
        private static float TimeToCompare(ChildPanel a)
        {
            if (a.invert)
            {
                if (a.deactivate) 
                {
                    return a.deactivateDelay + 1000;
                }
                else
                {
                    return 2000 + 10 * (a.panel == null ? 1 : 0);
                }
            }

            if (a.activate)
                return a.activateDelay;
            else
            {
                if (a.deactivate)
                    return 100 + a.deactivateDelay;
                else
                    return 10000;
            }
        }

        public int CompareTo(ChildPanel other)
        {
            return TimeToCompare(this).CompareTo(TimeToCompare(other));
        }
    }
}
