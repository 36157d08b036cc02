/*
 * Debug turn data holding a state and a string tick count.
 */
namespace CaldaNex.Data.Battle
{
    public class TurnDebugData
    {
        public int state { get; set; }
        public string tickCount { get; set; }
    }
}
