/*
 * Round counter for a battle operation.
 */
namespace CaldaNex.Data.Battle
{
    public class RoundData
    {
        public int roundCount {get;set;}
    }
}
