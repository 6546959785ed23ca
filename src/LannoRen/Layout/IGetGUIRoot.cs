/*
 * Exposes a read-only GUIRoot for code that needs the GUI root.
 */
namespace LannoRen.Layout
{
    public interface IGetGUIRoot
    {
        GUIRoot guiRoot { get; }
    }
}
