/*
 * Serializable grid definition implementing ISyncType. Its _id identifies it, and it carries
 * dimensions and a tile array.
 */
using System;
using CaldaNex.Data.Cloudsync;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class GridInfo : ISyncType
    {
        public int gridID { get; set; }
        public string studioName { get; set; }
        public int rowCount { get; set; }
        public int colCount { get; set; }
        public TileInfo[] tiles { get; set; }
        public ID _id { get; set; }
    }
}
