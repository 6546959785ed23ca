/*
 * Pairs an integer position with the IItemCore mapped there.
 */
namespace Customization
{
    public struct MapingInfo
    {
        public int position;
        public IItemCore item;
    }
}
