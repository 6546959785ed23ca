/*
 * Contract for an item that a toolbar can switch on and off.
 */
namespace LannoRen.Layout
{
    public interface IToolbarChild
    {
        bool IsDefaultItem { get; }
        bool IgnoreToolbar { get; }
        bool IsToggled { get; }

        void ToolbarSwitch(bool on);
    } 
}
