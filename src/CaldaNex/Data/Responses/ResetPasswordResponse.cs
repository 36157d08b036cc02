/*
 * Response with a single string field named success, a string rather than a bool.
 */
namespace CaldaNex.Data.Responses
{
    public class ResetPasswordResponse : GSResponse
    {
        public string success;
    }
}
