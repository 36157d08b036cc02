namespace StatsMonitor
{
    /// <summary>
    /// The screen alignment.
    /// </summary>
    public enum UIAlignment : byte
    {
        /// <summary>
        /// Upper Left.
        /// </summary>
        UpperLeft,
        /// <summary>
        /// Upper Center.
        /// </summary>
        UpperCenter,
        /// <summary>
        /// Upper Right.
        /// </summary>
        UpperRight,
        /// <summary>
        /// Middle Right.
        /// </summary>
        MiddleRight,
        /// <summary>
        /// Lower Right.
        /// </summary>
        LowerRight,
        /// <summary>
        /// Lower Center.
        /// </summary>
        LowerCenter,
        /// <summary>
        /// Lower Left.
        /// </summary>
        LowerLeft,
        /// <summary>
        /// Middle Left.
        /// </summary>
        MiddleLeft
    }
}
