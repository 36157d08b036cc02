namespace System.Collections.Generic.Observable
{
    /// <summary>
    /// The change action types.
    /// </summary>
    public enum ListAction
    {
        /// <summary>
        /// Adds an element.
        /// </summary>
        Add,
        /// <summary>
        /// Removes an element.
        /// </summary>
        Remove,
        /// <summary>
        /// Clears the list.
        /// </summary>
        Clear,
        /// <summary>
        /// Refreshes the list.
        /// </summary>
        Refresh,
        /// <summary>
        /// Sorts the list.
        /// </summary>
        Sort
    }
}
