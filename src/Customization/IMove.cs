/*
 * Contract for stepping a selection in a SelectionTravel direction.
 */
namespace Customization
{
    public interface IMove
    {
        /// <summary>
        /// Basic version. Cannot be worked with settings
        /// </summary>
        object Select(SelectionTravel selectionTraveler);
    }
}
