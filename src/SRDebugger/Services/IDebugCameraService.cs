using UnityEngine;
using SRF.Service;

namespace SRDebugger.Services
{
    /// <summary>
    /// Service for accessing the SRDebugger camera.
    /// </summary>
    public interface IDebugCameraService
    {
        /// <summary>
        /// Gets the camera that renders the debug panel.
        /// </summary>
        Camera Camera { get; }
    }
}
