namespace CaldaNex.View.Common
{
    /// <summary>
    /// Marks an object that takes clicks, so a drag that starts on it is not blocked.
    /// </summary>
    public interface IClickHandler
    {
    }
}
