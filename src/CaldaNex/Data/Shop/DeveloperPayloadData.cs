/*
 * Three JSON shapes for purchase data: a developer payload string with two trial flags, an Android
 * wrapper that pairs a JSON string with its signature, and a flat record of order, package,
 * product, time, state, payload and token fields.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Shop
{
    public class DeveloperPayloadData
    {
        [JsonProperty("developerPayload")]
        public string DeveloperPayload { get; set; }
        [JsonProperty("is_free_trial")]
        public bool IsFreeTrial { get; set; }
        [JsonProperty("has_introductory_price_trial")]
        public bool HasIntroductoryPriceTrial { get; set; }
    }

    public class PayloadAndroid
    {
        /// <summary>
        /// Holds raw JSON text rather than a parsed object, so reading its fields needs a separate
        /// deserialisation step.
        /// </summary>
        [JsonProperty("json")]
        public string Json { get; set; }
        [JsonProperty("signature")]
        public string Signature { get; set; }
    }

    public class PayloadAndroidJsonData
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }
        [JsonProperty("packageName")]
        public string PackageName { get; set; }
        [JsonProperty("productId")]
        public string ProductId { get; set; }
        /// <summary>
        /// A 64-bit value as received; nothing here converts it to a date or time.
        /// </summary>
        [JsonProperty("purchaseTime")]
        public long PurchaseTime { get; set; }
        [JsonProperty("purchaseState")]
        public int PurchaseState { get; set; }
        [JsonProperty("developerPayload")]
        public string DeveloperPayload { get; set; }
        [JsonProperty("purchaseToken")]
        public string PurchaseToken { get; set; }
    }
}
