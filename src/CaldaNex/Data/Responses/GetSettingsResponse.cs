/*
 * Response holding account settings in the public field accountSettings.
 */
using CaldaNex.Data.Characters;

namespace CaldaNex.Data.Responses
{
    public class GetSettingsResponse : GSResponse
    {
        public AccountSettings accountSettings;
    }
}
