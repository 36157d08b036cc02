/*
 * Debug record of one battle action: its category, action name and whether it was a critical hit.
 */
namespace CaldaNex.Data.Battle
{
    public class ActionDebugData
    {
        public string category { get; set; }
        public string action { get; set; }
        public bool crit { get; set; }
    }
}
