/*
 * Completion delegates: a success flag for actions, and the entered digits with a cancel flag for
 * pin controls.
 */
namespace SRDebugger
{
    public delegate void ActionCompleteCallback(bool success);
}

namespace SRDebugger.UI.Controls
{
    public delegate void PinEntryControlCallback(System.Collections.Generic.IList<int> result, bool didCancel);
}
