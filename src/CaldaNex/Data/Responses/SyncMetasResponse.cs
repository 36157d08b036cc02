/*
 * Maps a sync response whose logs give a SyncStatus for each string key.
 */
using System.Collections.Generic;
using CaldaNex.Data.Cloudsync;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class SyncMetasResponse : GSResponse
    {
        [JsonProperty("syncLogs")]
        public Dictionary<string, SyncStatus> syncLogs { get; set; }
    }
}
