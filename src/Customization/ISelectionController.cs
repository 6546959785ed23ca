/*
 * Read-only state of a selection: current name, count, instance ID, current item and alias.
 */
namespace Customization
{
    public interface ISelectionController
    {
        string currentName { get; }

        int Count { get; }

        int InstanceID { get; }

        ID_Item ID_Current { get;}

        string GetAlias();
    }
}
