namespace StatsMonitor
{
    /// <summary>
    /// A two-dimensional layout.
    /// </summary>
    public enum StatsMonitorLayout : byte
    {
        /// <summary>
        /// FPS and OnDemand statistics in one line.
        /// </summary>
        Minimal,
        /// <summary>
        /// OnDemand statistics only.
        /// </summary>
        StatsOnly,
        /// <summary>
        /// Default, with FPS and memory statistics in one line, GC only and GPU booth lines.
        /// </summary>
        Standard,
        /// <summary>
        /// OnDemand statistics at the right of the top line, follows by the GC statistics at the bottom line.
        /// </summary>
        Full
    }
}
