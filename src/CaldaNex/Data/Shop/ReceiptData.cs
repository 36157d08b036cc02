/*
 * Maps a store receipt from JSON: signature, signed data and transaction id as nullable strings,
 * plus a nested receipt object.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CaldaNex.Data.Shop
{
    [Serializable]
    [JsonObject]
    public class ReceiptData
    {
        [JsonProperty("signature")]
        [CanBeNull]
        public string Signature { get; set; }

        [JsonProperty("signedData")]
        [CanBeNull]
        public string SignedData { get; set; }

        [JsonProperty("transactionId")]
        [CanBeNull]
        public string TransactionId { get; set; }

        [JsonProperty("receipt")]
        [CanBeNull]
        public StoreReceiptData StoreReceiptData { get; set; }
    }
    
    /// <summary>
    /// Without JsonProperty attributes, Newtonsoft.Json matches these properties to JSON keys by
    /// their own names.
    /// </summary>
    public class StoreReceiptData
    {
        public string Store { get; set; }
        public string TransactionID { get; set; }
        public string Payload { get; set; }
    }
}
