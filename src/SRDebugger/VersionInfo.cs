/*
 * SRDebugger version string held as a compile-time constant.
 */
namespace SRDebugger
{
    public static class VersionInfo
    {
        public const string Version = "1.5.1";
    }
}
