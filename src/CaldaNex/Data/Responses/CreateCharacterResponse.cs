/*
 * Response whose only own field is a raw string named response.
 */
namespace CaldaNex.Data.Responses
{

    public class CreateCharacterResponse : GSResponse
    {
        public string response;
    }
}
