/*
 * Wraps one balance value read from the JSON key d_balance.
 */
using CaldaNex.Data.Common;
using Newtonsoft.Json;

namespace CaldaNex.Data.Source
{
    public class GSDeltaBalance
    {
        [JsonProperty("d_balance")]
        public GSBalance balance;
    }
}
