/*
 * Debug data for a used state, holding only a studio name.
 */
namespace CaldaNex.Data.Battle
{
    public class UsedStateDebugData
    {
        public string studioName{ get; set; }
    }
}
