/*
 * P/Invoke bindings to the native XboxOneWheelDLL force-feedback API. Every member is a static
 * extern, so the class holds no state. The id arguments are what WheelForcesManager passes: the
 * file number for LoadForcesData and a slot's sibling index for the force calls.
 */
using System.Runtime.InteropServices;

public sealed class WheelForceFeedback
{
    /// <summary>
    /// Returns a status byte that WheelForcesManager maps to messages: 0 no error, 1 file not
    /// found, 2 no data, 3 open error, 4 missing colon, 5 error mask.
    /// </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern byte LoadForcesData(uint id);

    /// <summary>
    /// Read after LoadForcesData as the number of forces in the loaded file. It is a byte, so the
    /// count is at most 255.
    /// </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern byte GetCount();

    [DllImport("XboxOneWheelDLL")]
    public static extern void DownloadForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void DestroyForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void StartForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void StopForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void ContinueForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void PauseForce(uint id);

    [DllImport("XboxOneWheelDLL")]
    public static extern void ResetDevice();

    [DllImport("XboxOneWheelDLL")]
    public static extern int GetState(uint id);

    /// <summary>
    /// The MarshalAs on the return value overrides the Unicode CharSet, so the result is read as a
    /// null-terminated single-byte string.
    /// </summary>
    [DllImport("XboxOneWheelDLL", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.LPStr)]
    public static extern string GetName(uint id);

    [DllImport("XboxOneWheelDLL", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    [return: MarshalAs(UnmanagedType.LPStr)]
    public static extern string GetAssembly(uint id);

    /// <summary>
    /// Variable names go to native code as null-terminated single-byte strings.
    /// </summary>
    [DllImport("XboxOneWheelDLL")]
    public static extern int GetVariable([MarshalAs(UnmanagedType.LPStr)] string name);

    [DllImport("XboxOneWheelDLL")]
    public static extern void CreateVariable([MarshalAs(UnmanagedType.LPStr)] string name);

    [DllImport("XboxOneWheelDLL")]
    public static extern void SetVariableFloat([MarshalAs(UnmanagedType.LPStr)] string name, float value);

    [DllImport("XboxOneWheelDLL")]
    public static extern void UpdateVariablesToDevice();
}
