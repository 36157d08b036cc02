using Newtonsoft.Json;

namespace CaldaNex.Data.Squads
{
    /// <summary>
    /// A unit's cell on its formation grid.
    /// </summary>
    public class Location
    {
        [JsonProperty("row")]
        public int Row { get; set; }

        [JsonProperty("col")]
        public int Column { get; set; }

        public Location(int row, int col)
        {
            Row = row;
            Column = col;
        }
    }
}
