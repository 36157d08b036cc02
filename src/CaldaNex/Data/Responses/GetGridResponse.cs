/*
 * Response holding grid info read from key grid, plus the shared fields.
 */
using CaldaNex.Data.Battle;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetGridResponse : GSResponse
    {
        [JsonProperty("grid")]
        public GridInfo Grid { get; set; }
    }
}
