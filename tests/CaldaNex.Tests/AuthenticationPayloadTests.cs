/*
 * Checks that one authentication payload maps onto CustomAuthenticationResponse through Json.NET,
 * including a nested dictionary of timestamps, per-feature settings and player flags. The JSON
 * keys differ from some of the property names, so the test pins down those mappings.
 */
using CaldaNex.Data.Responses;
using Newtonsoft.Json;
using Xunit;

namespace CaldaNex.Tests
{
    public class AuthenticationPayloadTests
    {
        [Fact]
        public void ReadsTheCustomAuthenticationScriptData()
        {
            const string json = "{\"androidVersion\":\"1.2.3.4\",\"iosVersion\":\"default\",\"locaVersion\":7," +
                                "\"metaList\":{\"GameItems\":1700000000000}," +
                                "\"featureSettings\":{\"arena\":{\"minLevel\":5,\"isActive\":true},\"source\":{}}," +
                                "\"playerFlags\":{\"accountCreated\":true,\"isPlayerRegistered\":false}}";

            var response = JsonConvert.DeserializeObject<CustomAuthenticationResponse>(json);

            Assert.Equal("1.2.3.4", response.AndroidVersion);
            Assert.Equal(7, response.LocaVersion);
            Assert.Equal(1700000000000L, response.MetaList["GameItems"]);
            // The key "minLevel" is expected to land in MinimumLevel. The "source" entry is an
            // empty object, so its IsActive has to stay null rather than default to false.
            Assert.Equal(5, response.FeatureSettings["arena"].MinimumLevel);
            Assert.Null(response.FeatureSettings["source"].IsActive);
            Assert.True(response.PlayerFlags.AccountCreated);
            // The payload has no key for UserNameSet, so it keeps its default of false.
            // "isPlayerRegistered":false is read into IsRegistered.
            Assert.False(response.PlayerFlags.UserNameSet);
            Assert.False(response.PlayerFlags.IsRegistered);
        }
    }
}
