/*
 * Response holding one battle's data, read from the JSON key battle.
 */
using CaldaNex.Data.Battle;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetBattleResponse : GSResponse
    {
        [JsonProperty("battle")]
        public BattleData Battle;
    }
}
