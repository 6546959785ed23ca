/*
 * How a GUI panel is switched on or off when it wakes.
 */
namespace LannoRen.Layout
{
    public enum PanelActivationType
    {
        /// <summary>
        /// Values are explicit and out of order: DeactivateOnAwake 0, ActivateOnAwake 1,
        /// ActivateInstantOnAwake 2, Nothing 3, DeactivateOnAwakeAndDisabe 4.
        /// </summary>
        DeactivateOnAwake,
        
        /// <summary>
        /// */1 don't apply this option on Main Panel
        /// </summary>
        DeactivateOnAwakeAndDisabe = 4,

        ActivateOnAwake = 1,

        /// <summary>
        /// */1 don't apply this option On any panel other than main panels and it's children
        /// </summary>
        ActivateInstantOnAwake = 2,
        Nothing = 3,
    }
}
