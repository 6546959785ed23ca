/*
 * Maps an ID_Item to a MapingInfo holding a position and an item.
 */
namespace Customization
{
    public interface IMapItem
    {
        MapingInfo MapItem(ID_Item id);
    }
}
