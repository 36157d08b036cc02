/*
 * A used battle state's ID with its debug data.
 */
namespace CaldaNex.Data.Battle
{
    public class UsedState
    {
        public int battleStateID { get; set; }
        public UsedStateDebugData debugData { get; set; }
    }
}
