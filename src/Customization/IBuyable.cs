/*
 * Purchase data: the resource requirements and whether the item is free.
 */
namespace Customization
{
    public interface IBuyable
    {
        Gameplay.Resources.Utilities.ResourceRequirement[] requirements { get; }

        bool isFree { get; }
    }
}
