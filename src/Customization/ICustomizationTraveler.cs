/*
 * A traveler exposing its current T, which must itself implement IAnchors and IMove.
 */
namespace Customization
{
    public interface ICustomizationTraveler<T> : IMove where T : IAnchors, IMove
    {
        T current { get; }
    }
}
