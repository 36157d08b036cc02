/*
 * Turn counter for a battle operation.
 */
namespace CaldaNex.Data.Battle
{
    public class TurnData
    {
        public int turnCount {get;set;}
    }
}
