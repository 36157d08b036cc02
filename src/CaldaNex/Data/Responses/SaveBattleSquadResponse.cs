/*
 * Squad save response holding a squadSaved flag plus invalidUnitLog entries. Each entry names a
 * unit index, a type and an error code, and carries additional item data wrapped in Additional.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Responses
{
    public class SaveBattleSquadResponse : GSResponse
    {
        public class Reason
        {
            public int unitIndex { get; set; }
            public string type { get; set; }
            public string errorCode { get; set; }
            public Additional additional { get; set; }
        }
        public class Additional
        {
            public ItemData ItemDataId { get; set; }
        }
        
        public Reason[] invalidUnitLog { get; set; }
        public bool squadSaved { get; set; }

    }
}
