/*
 * Response holding template squads as a Squad array under the squads key.
 */
using CaldaNex.Data.Squads;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetTemplateSquadsResponse : GSResponse
    {
        [JsonProperty("squads")]
        public Squad[] Squads;
    }
}
