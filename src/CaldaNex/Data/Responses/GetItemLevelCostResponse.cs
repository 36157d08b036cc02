/*
 * Response holding item leveling cost details under the key upgradeDetails.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Responses
{
    public class GetItemLevelCostResponse : GSResponse
    {
        public ItemLevelingCostDetails upgradeDetails { get; set; }
    }
}
