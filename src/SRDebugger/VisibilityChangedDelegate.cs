/*
 * Delegate signature carrying a single isVisible flag.
 */
namespace SRDebugger
{
    public delegate void VisibilityChangedDelegate(bool isVisible);
}
