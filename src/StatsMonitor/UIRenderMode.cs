namespace StatsMonitor
{
    /// <summary>
    /// The rendering mode.
    /// </summary>
    public enum UIRenderMode : byte
    {
        /// <summary>
        /// Screen space.
        /// </summary>
        Overlay,
        /// <summary>
        /// Camera space.
        /// </summary>
        Camera
    }
}
