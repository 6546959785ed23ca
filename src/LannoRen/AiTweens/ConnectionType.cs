namespace LannoRen.AiTweens
{
    /// <summary>
    /// The Connection type.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Whether the next tween waits for this one to finish.
        /// </summary>
        WaitForTweenEnd,
        DontWaitForTweenEnd
    }
}
