/*
 * Response holding upgrade cost details, read from the key craftingDetails.
 */
using CaldaNex.Data.Equipment;

namespace CaldaNex.Data.Responses
{
    public class GetItemUpgradeCostResponse : GSResponse
    {
        public UpgradingItemCostDetails craftingDetails { get; set; }
    }
}
