/*
 * Purchase processing response with optional content, a result string and a transaction ID, using
 * the same keys as InitiatePurchaseResponse.
 */
using CaldaNex.Data.Shop;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class ProcessPurchaseResponse : GSResponse
    {
        [JsonProperty("content")]
        public Content? Content;
        [JsonProperty("result")]
        public string Result { get; set; }
        [JsonProperty("transactionId")]
        public string TransactionId { get; set; }
    }
}
