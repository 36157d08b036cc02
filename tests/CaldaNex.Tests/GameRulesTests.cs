/*
 * Checks static helpers with no game running: error parsing of GameSparks replies, e-mail
 * validation, millisecond timestamps, and string and collection extensions.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Leaderboards;
using GameSparks.Core;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>
    /// Small rules the game rests on: reading a reply's errors, e-mail checks, server timestamps,
    /// name and text helpers.
    /// </summary>
    public class GameRulesTests
    {
        [Fact]
        public void GSDataErrorHelperTurnsEachErrorEntryIntoAnError()
        {
            var reply = new GSTypedResponse(new GSData(new Dictionary<string, object>
            {
                { "@class", ".LogEventResponse" },
                { "error", new Dictionary<string, object> { { "invalid-itemID", "no such item" }, { "DETAILS", "UNRECOGNISED" } } }
            }));

            // Each key/value pair of the error object becomes one error, in order, so DETAILS
            // counts as a second error.
            Assert.True(GSDataErrorHelper.GetErrors(reply, out var errors, out var timeout));
            Assert.False(timeout);
            Assert.Equal(2, errors.Count);
            Assert.Equal("invalid-itemID", errors[0].Code);
            Assert.Equal("no such item", errors[0].Message);

            // An error object whose own error key holds timeout still reports errors and also sets
            // the timeout flag.
            var timedOut = new GSTypedResponse(new GSData(new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "error", "timeout" } } }
            }));
            Assert.True(GSDataErrorHelper.GetErrors(timedOut, out _, out timeout));
            Assert.True(timeout);

            var fine = new GSTypedResponse(new GSData(new Dictionary<string, object> { { "scriptData", new Dictionary<string, object>() } }));
            // Without an error object GetErrors returns false yet still hands back an empty,
            // non-null list.
            Assert.False(GSDataErrorHelper.GetErrors(fine, out errors, out timeout));
            Assert.Empty(errors);
        }

        [Theory]
        [InlineData("pilot@caldanex.com", true)]
        [InlineData("a.b@c.co.uk", true)]
        [InlineData("pilot@caldanex", false)]
        [InlineData("pilot caldanex.com", false)]
        [InlineData("pi lot@caldanex.com", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsEmailAcceptsOnlyAddresses(string text, bool expected)
        {
            // IsEmail is an extension method, so the null case is a call on a null string and must
            // return false.
            Assert.Equal(expected, text.IsEmail());
        }

        [Fact]
        public void ServerTimestampsAreMillisecondsSinceTheEpoch()
        {
            // The long counts milliseconds since the Unix epoch; the result is local time, so the
            // check compares its UTC form.
            var time = 1700000000000L.ToDateTime();

            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), time.ToUniversalTime());
            Assert.Equal(DateTimeKind.Local, time.Kind);
        }

        [Fact]
        public void TextHelpers()
        {
            // RemoveAfterPound cuts at the first #, leaves text without one unchanged and passes
            // null through.
            Assert.Equal("Ace", "Ace#1234".RemoveAfterPound());
            Assert.Equal("Ace", "Ace".RemoveAfterPound());
            Assert.Null(((string)null).RemoveAfterPound());
            // Each BindLocalizedValues call fills one {[KEY]} placeholder, so two chained calls
            // complete the sentence.
            Assert.Equal("Clip lasts 5 min", "Clip lasts {[AMOUNT]} {[TIME_UNIT]}".BindLocalizedValues("AMOUNT", "5").BindLocalizedValues("TIME_UNIT", "min"));
        }

        [Fact]
        public void CollectionHelpers()
        {
            var ids = new List<int> { 1 };
            // Adding 1 again changes nothing and adding 2 appends, keeping insertion order without
            // duplicates.
            ids.AddIfNotContained(1);
            ids.AddIfNotContained(2);
            Assert.Equal(new[] { 1, 2 }, ids);

            var balance = new Data.Common.GSBalance { { "CREDITS", 5 } };
            balance.Credits = 9;
            // The value set through Credits is read back under the lowercase key, although the
            // entry was added as CREDITS.
            Assert.Equal(9, balance["credits"]);
        }
    }
}
