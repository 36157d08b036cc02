/*
 * Name update response holding an updated flag from the hyphenated key username-updated, plus the
 * resulting user, display and character names.
 */
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class SetPlayerNameResponse : GSResponse
    {
        [JsonProperty ("username-updated")]
        public bool Updated { get; set; }
        
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        
        [JsonProperty("characterName")]
        public string CharacterName { get; set; }
    }
}
