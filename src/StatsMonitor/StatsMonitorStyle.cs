namespace StatsMonitor
{
    /// <summary>
    /// The graph style format.
    /// </summary>
    public enum StatsMonitorStyle : byte
    {
        /// <summary>
        /// Default color.
        /// </summary>
        Default,
        /// <summary>
        /// Default color with a separator.
        /// </summary>
        Plain,
        /// <summary>
        /// Opaque color with no separator.
        /// </summary>
        Opaque,
        /// <summary>
        /// Opaque color with a diagonally separator.
        /// </summary>
        Oblique
    }
}
