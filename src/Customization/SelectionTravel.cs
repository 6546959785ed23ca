/*
 * Previous, Default and Next are 0 to 2; Random is 4, so LastSetuped becomes 5.
 */
namespace Customization
{
    public enum SelectionTravel
    {
        Previous,
        Default,
        Next,
        Random = 1 << 2,
        LastSetuped,
    }
}
