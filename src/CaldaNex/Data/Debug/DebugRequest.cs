using UnityEngine.Events;

namespace CaldaNex.Data.Debug
{
    /// <summary>
    /// Asks the debug panel to add or remove the button described by description.
    /// </summary>
    public class DebugRequest
    {
        public enum EAction
        {
            Add,
            Remove
        }

        public EAction action;
        public string description;
        public string text;
        public UnityAction onClick;
    }
}
