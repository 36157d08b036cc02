/*
 * Purchase-start response with optional content, a result string and a transaction ID.
 * CompletedResult and PendingResult name two result values, while Result itself keeps whatever
 * string arrives.
 */
using CaldaNex.Data.Shop;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class InitiatePurchaseResponse : GSResponse
    {
        [JsonIgnore]
        public const string CompletedResult = "Completed";
        [JsonIgnore]
        public const string PendingResult = "Pending";
        
        [JsonProperty("content")]
        public Content? Content;
        [JsonProperty("result")]
        public string Result { get; set; }
        [JsonProperty("transactionId")]
        public string TransactionId { get; set; }
    }
}
