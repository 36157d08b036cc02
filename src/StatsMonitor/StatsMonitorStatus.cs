namespace StatsMonitor
{
    /// <summary>
    /// A sub-GameObject status.
    /// </summary>
    public enum StatsMonitorStatus : byte
    {
        /// <summary>
        /// Active.
        /// </summary>
        Active,
        /// <summary>
        /// Inactive.
        /// </summary>
        Inactive,
        /// <summary>
        /// Inactive because the parent is not active.
        /// </summary>
        Passive
    }
}
