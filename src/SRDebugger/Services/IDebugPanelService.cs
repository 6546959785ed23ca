/*
 * Controls the debug panel: visibility, loading, the active tab and opening tabs, with a
 * VisibilityChanged event.
 */
using System;

namespace SRDebugger.Services
{
    /// <summary>
    /// ActiveTab is nullable and null means no tab, so check HasValue before reading Value.
    /// </summary>
    public interface IDebugPanelService
    {
        /// <summary>
        /// Handlers receive the sending service and a bool visibility value.
        /// </summary>
        event Action<IDebugPanelService, bool> VisibilityChanged;

        /// <summary>
        /// Is the debug panel currently loaded and visible.
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Gets or sets if the debug panel is currently displayed.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets the active tab of the debug panel, if any.
        /// </summary>
        DefaultTabs? ActiveTab { get; }

        /// <summary>
        /// Unload the debug panel. This removes the UI gameobject, but is less intensive than leaving it in scene
        /// It can be re-opened at any time using IsVisible = true
        /// </summary>
        void Unload();

        /// <summary>
        /// Opens a tab if the debug panel it already open, or after the debug panel has been opened.
        /// </summary>
        /// <param name="tab"></param>
        void OpenTab(DefaultTabs tab);
    }
}
