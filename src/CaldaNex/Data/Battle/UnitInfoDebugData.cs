/*
 * Debug count of units destroyed.
 */
namespace CaldaNex.Data.Battle
{
    public class UnitInfoDebugData
    {
        public int unitsDestroyed {get;set;}
    }
}
