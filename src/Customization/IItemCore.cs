/*
 * Exposes, read-only, the ItemCore that an implementer holds.
 */
namespace Customization
{
    public interface IItemCore
    {
        ItemCore itemCore { get; }
    }
}
