/*
 * Roles a GUI panel can take, from the root MainPanel to popups and loaders.
 */
namespace LannoRen.Layout
{
    /// <summary>
    /// MainPanel 0, Normal 1 and QueueItem 2 come first, then the powers of two Popup 4, Quit 8 and
    /// Loader 16; with no Flags attribute, ToString on a combined value such as 12 gives "12", not
    /// member names.
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// Main panel is the of the hierarchy, doesn't have parent panel,
        /// Should contain any of other PanelType
        /// </summary>
        MainPanel,
        /// <summary>
        /// Default panel type, stored inside Main panel
        /// </summary>
        Normal,
        /// <summary>
        /// Is a panel that usually displayed in list
        /// </summary>
        QueueItem,
        /// <summary>
        /// Is a panel that displayed in main stack instantly and contains message,
        /// default implementation 
        /// </summary>
        Popup = 4,
        /// <summary>
        /// is a popup, that initialy have Exit messge, but and close game
        /// </summary>
        Quit = 8,
        /// <summary>
        /// is a popup that displays loading
        /// </summary>
        Loader = 16,
    } 
}
