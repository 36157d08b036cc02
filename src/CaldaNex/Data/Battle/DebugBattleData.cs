/*
 * Debug state for a battle: dirty and finished flags, tick count, and optional start and end
 * times.
 */
namespace CaldaNex.Data.Battle
{
    public class DebugBattleData
    {
        public bool isDirty { get; set; }
        public bool clientFinishedWithBattle {get;set;}
        public int tickCount {get;set;}
        public long? battleStartTime {get;set;}
        public long? battleEndTime {get;set;}
    }
}
