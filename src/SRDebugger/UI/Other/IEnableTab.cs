using UnityEngine;

namespace SRDebugger.UI.Other
{
    /// <summary>
    /// Allows a debug panel tab button to remotely check whether it should be enabled or not.
    /// </summary>
    public interface IEnableTab
    {
        /// <summary>
        /// Gets a value indicating whether the hosting tab should be enabled.
        /// </summary>
        bool IsEnabled { get; }
    }
}
