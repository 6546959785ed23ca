/*
 * Pins debug options onto the UI, tracks what is pinned, and raises OptionPinStateChanged when
 * that changes.
 */
using System;
using SRDebugger.Internal;

namespace SRDebugger.Services
{
    /// <summary>
    /// Pin(option) with no order passes -1 and so takes the less-than-zero path.
    /// </summary>
    public interface IPinnedUIService
    {
        /// <summary>
        /// Subscribers receive the option and a bool for its pin state.
        /// </summary>
        event Action<OptionDefinition, bool> OptionPinStateChanged;

        /// <summary>
        /// Gets or Sets a value indicating whether the profiler pinned
        /// </summary>
        bool IsProfilerPinned { get; set; }

        /// <summary>
        /// Pin the option to the UI.
        /// </summary>
        /// <param name="option">The DebugPanelOption to pin</param>
        /// <param name="order">If defined, the order amongst existing pinned items. If less than zero, will be pinned in the first available space.</param>
        void Pin(OptionDefinition option, int order = -1);

        /// <summary>
        /// Unpin the option from the UI.
        /// </summary>
        /// <param name="option">The Option definition, cannot be null</param>
        void Unpin(OptionDefinition option);

        /// <summary>
        /// Unpins all options from the UI.
        /// </summary>
        void UnpinAll();

        /// <summary>
        /// Check if the specified option is pinned to the UI.
        /// </summary>
        /// <param name="option">The Option definition, cannot be null</param>
        bool HasPinned(OptionDefinition option);
    }
}
