/*
 * Wheel and suspension options the customization UI edits, each labelled with its on-screen name.
 */
namespace LannoRen.Functionality.Customization
{
    /// <summary>
    /// Members take implicit values 0 to 6 in declared order, so inserting or reordering one shifts
    /// the integer of every later member; for example, SuspensionHeight is 6.
    /// </summary>
    public enum SuspensionSettings
    {
        /// <summary>
        /// In player interface: Vertical Alignment
        /// </summary>
        Camber,
        /// <summary>
        /// In player interface: Rim Diameter
        /// </summary>
        RimsDiameter,
        /// <summary>
        /// In player interface: Wheel Diameter
        /// </summary>
        WheelsDiameter,
        /// <summary>
        /// In player interface: Wheel Width
        /// </summary>
        WheelsWidth,
        /// <summary>
        /// In player interface: Wheel Offset
        /// </summary>
        WheelsOffset,
        /// <summary>
        /// In player interface: Tire Stretching
        /// </summary>
        TireStretching,
        /// <summary>
        /// In player interface: Suspension Height
        /// </summary>
        SuspensionHeight 
    } 
}
