/*
 * Battle grid with its ID, dimensions, tile list and index lists of free and used tiles, plus
 * debug data.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Battle
{
    public class Grid
    {
        public GridDebugData debugData { get; set; }
        public int gridID { get; set; }
        public int rowCount { get; set; }
        public int colCount { get; set; }
        public List<TileInfo> tiles { get; set; }
        public List<int> freeTiles { get; set; }
        public List<int> usedTiles { get; set; }
    }
}
