/*
 * Unlock response giving the item ID as a long and the consumed items from itemsConsumed as a
 * single ItemData.
 */
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class UnlockUniqueItemResponse : GSResponse
    {
        [JsonProperty("itemID")]
        public long Id { get; set; }
        
        [JsonProperty("itemsConsumed")]
        public ItemData ItemsConsumed { get; set; }
        
        
    }
}
