namespace SRDebugger.Services
{
    /// <summary>
    /// Service for accessing the SRDebugger trigger.
    /// </summary>
    public interface IDebugTriggerService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the debug trigger is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Alignment of the trigger pin.
        /// </summary>
        PinAlignment Position { get; set; }
    }
}
