/*
 * Lookup helpers that check the component's own GameObject first, then its parents, and return
 * null for a null component.
 */
using UnityEngine;
namespace LannoRen.Layout.Internal
{
    public static class Utilities
    {
        public static GUIRoot FindRootGUIController(Component c)
        {
            if (c != null)
            {
                var guiRoot = c.GetComponent<GUIRoot>();
                if (guiRoot != null) return guiRoot;

                return c.GetComponentInParent<GUIRoot>();
            }
            return null;
        }

        /// <summary>
        /// GetComponentInParent returns the nearest Canvas, so for a nested canvas this is the
        /// inner one.
        /// </summary>
        public static Canvas RootCanvas(Component c)
        {
            if (c != null)
            {
                var canvas = c.GetComponent<Canvas>();
                if (canvas != null) return canvas;
                return c.GetComponentInParent<Canvas>();
            }
            return null;
        }
    }
}
