/*
 * Debug lists of bionics and equipment GIDs for a unit.
 */
using System.Collections.Generic;

namespace CaldaNex.Data.Battle
{
    public class UnitDebugData
    {
        public List<int> bionicsGID { get; set; }
        public List<int> equipmentGID { get; set; }
    }
}
