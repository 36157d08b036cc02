/*
 * Debug data for a grid, holding only a studio name.
 */
namespace CaldaNex.Data.Battle
{
    public class GridDebugData
    {
        public string studioName{ get; set; }
    }
}
