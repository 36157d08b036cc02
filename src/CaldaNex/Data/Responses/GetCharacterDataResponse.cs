/*
 * Response holding the character data and the seconds remaining until instance reset, which are
 * read as a long from secsToInstanceReset.
 */
using CaldaNex.Data.Player;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetCharacterDataResponse : GSResponse
    {
        [JsonProperty("characterData")]
        public CharacterData CharacterData { get; set; }

        [JsonProperty("secsToInstanceReset")]
        public long SecondsToInstanceReset { get; set; }
    }
}
