/*
 * Dismantle result holding the item count change and the currency refund. ItemChangeData turns the
 * old and new counts into a signed ItemData delta.
 */
using CaldaNex.Data.Common;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class DismantleItemResponse : GSResponse
    {
        /// <summary>
        /// The private setters are still filled during deserialization because the properties carry
        /// JsonProperty.
        /// </summary>
        [JsonProperty("remainingItemCount")]
        public ItemChangeData RemainingItemCount { get; private set; }
        [JsonProperty("refund")]
        public CurrencyReward Refund { get; private set; }
    }

    public class ItemChangeData
    {
        [JsonProperty("itemID")]
        public int ItemId { get; set; }
        
        [JsonProperty("level")]
        public int Level { get; set; }
        
        [JsonProperty("oldItemCount")]
        public int OldItemCount { get; set; }
        
        [JsonProperty("newItemCount")]
        public int NewItemCount { get; set; }

        /// <summary>
        /// Built anew on each read. Count is the signed change, so an old count of 5 and a new
        /// count of 3 give -2.
        /// </summary>
        public ItemData ItemData => new ItemData{Id = ItemId, Count =  (NewItemCount - OldItemCount), Level = Level};
    }
}
