/*
 * Response whose validLocations is an array of maps from string keys to TileInfo arrays.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle;

namespace CaldaNex.Data.Responses
{
    public class GetGridForPilotResponse : GSResponse    
    {
        public Dictionary<string, TileInfo[]>[] validLocations { get; set; }
    }
}
