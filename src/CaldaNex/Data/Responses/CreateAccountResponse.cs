/*
 * Response whose only own field is a raw string named response.
 */
namespace CaldaNex.Data.Responses
{
    public class CreateAccountResponse : GSResponse
    {
        public string response;
    }
}
