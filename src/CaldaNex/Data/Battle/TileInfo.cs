/*
 * Grid tile. JSON "y" fills col and "x" fills row, so the axes are swapped against their names.
 * The nullable validity and obstacle fields stay null when absent.
 */
using System;
using Newtonsoft.Json;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class TileInfo
    {
        [JsonProperty("y")]
        public int col { get; set; }
        [JsonProperty("x")]
        public int row { get; set; }
        public bool? isValid { get; set; }
        public int? obstacleID { get; set; }
    }
}
