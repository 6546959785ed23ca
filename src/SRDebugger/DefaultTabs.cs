/*
 * Tabs the debug panel offers by default, numbered 0 to 4.
 */
using System;

namespace SRDebugger
{
    /// <summary>
    /// Default tabs supplied with SRDebugger
    /// </summary>
    public enum DefaultTabs
    {
        SystemInformation,
        Options,
        Console,
        Profiler,
        BugReporter,
    }
}
