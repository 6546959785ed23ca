/*
 * Event signature passing the IConsoleService whose console changed.
 */
namespace SRDebugger.Services
{
    public delegate void ConsoleUpdatedEventHandler(IConsoleService console);
}
