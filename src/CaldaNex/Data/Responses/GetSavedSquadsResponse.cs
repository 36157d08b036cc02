/*
 * Response holding saved squads as a Squad.Battle array read from savedSquads.
 */
using CaldaNex.Data.Squads;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetSavedSquadsResponse : GSResponse
    {
        [JsonProperty("savedSquads")]
        public Squad.Battle[] SavedSquads { get; set; }
    }
}
