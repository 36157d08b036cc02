using CaldaNex.Data.Signals;

namespace CaldaNex.Interfaces
{
    /// <summary>
    /// Content for Changing Views
    /// </summary>
    public interface IViewController
    {
        /// <summary>
        /// The signal carries the target view and any parameters for the switch.
        /// </summary>
        void ChangeView(ChangeViewSignal changeViewParams);
    }
}
