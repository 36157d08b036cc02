/*
 * Response with a single raw response string beyond the shared fields.
 */
namespace CaldaNex.Data.Responses
{
    public class SetSettingsResponse : GSResponse
    {
        public string response { get; set; }
    }
}
