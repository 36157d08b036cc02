/*
 * Tests for opening sources: a free open that starts the source's timer, paid opens with sparks or
 * credits, the free-timer arithmetic, the tutorial source, and the disabled source feature. Most
 * tests read the OPEN_SOURCE requests the backend records and the text on screen. The helpers
 * first bring the game to the Source view and wait for its entries to load. They then open a card
 * with two taps and wait for the reward popup, and close that popup before the next open.
 */
using System;
using System.Linq;
using CaldaNex.Control;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Source;
using CaldaNex.Interfaces;
using CaldaNex.View.Source;
using UnityEngine;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    public class SourceTests
    {
        /// <summary>
        /// Scene path of the source card that is tapped directly, without looking it up by source
        /// ID.
        /// </summary>
        private const string FirstEntry = "Source/SourceView/Cards/Content/SourceEntry(Clone)";

        [Fact]
        public void SourcesOpenFreeThenWithSparksAndWithCredits()
        {
            using var backend = new Backend();
            Game game = SourceOpen();
            Assert.Contains("FreeButtonGameObject", game.Touch.Screen());

            // Entry 1 shows its free button, so this first open of it is free.
            Open(game, Entry(1));
            Assert.Contains("_amountText \"3\"", game.Touch.Screen());
            Close(game);
            // The free open started the source's timer: the entry now shows it and asks for sparks.
            Assert.True(Engine.RunUntil(() => game.Touch.Screen().Contains("TimerLabel \"3h 59m\""), 100));
            Assert.False(Entry(1).FreeButtonGameObject.activeSelf);
            Open(game, Entry(1));
            Close(game);
            Open(game, Entry(2));

            // Skip(1) drops the request sent before the Source view opened; SourceOpen waits until
            // the tutorial source has been collected. The second open of entry 1 costs sparks
            // because its timer is running, and entry 2 is paid with credits.
            Assert.Equal(new[] { "1 TIMER", "1 SPARKS", "2 CREDITS" }, backend.Sent("OPEN_SOURCE").Skip(1).Select(r => r["sourceID"] + " " + r["currencyType"]));
        }

        [Fact]
        public void AFreeOpenWaitsForTheTimerAndOneSecondMore()
        {
            using var backend = new Backend();
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            var sources = Backend.Main.Resolve<ISourceController>();
            long now = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            // Claimed sets a 100 s timer. 102 000 ms ago is 102 s, which is past the timer plus
            // one second, so the source is free.
            Assert.True(sources.IsSourceAvailableFree(Claimed(now - 102_000, uses: 1)));
            // 40 s have passed of the 100 s timer, so the source is not free yet.
            Assert.False(sources.IsSourceAvailableFree(Claimed(now - 40_000, uses: 1)));
            // 100 − 40 leaves about 60 s. The range allows for rounding and for time passing
            // between `now` and the call.
            Assert.InRange(sources.GetSourceNextFreeAvailableInSeconds(Claimed(now - 40_000, uses: 1)), 59, 61);
            // With no uses left the source is never free, even though its claim time lies long in
            // the past.
            Assert.False(sources.IsSourceAvailableFree(Claimed(0, uses: 0)));
        }

        [Fact]
        public void TheTutorialSourceOpensByItselfOnce()
        {
            using var backend = new Backend();
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            var signals = Backend.Main.Resolve<SignalBus>();
            // The launch may end the tutorial itself (with no steps to run), and the skip opens the source.
            Engine.RunUntil(() => PlayerPrefs.HasKey("TutorialSourceCollected"), 150);

            signals.Fire(new TutorialSkip());
            // The first skip must end with the pref set to "true", which means the tutorial source
            // was collected.
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("TutorialSourceCollected") == "true", 300));
            // A second skip must not open the source again: the Single below fails if more than
            // one OPEN_SOURCE was sent.
            signals.Fire(new TutorialSkip());
            Engine.Frames(60);

            Assert.Equal("9999 TIMER", backend.Sent("OPEN_SOURCE").Select(r => r["sourceID"] + " " + r["currencyType"]).Single());
            // The tutorial open leaves no reward popup on screen.
            Assert.Null(Backend.Find<RewardPopup>());
        }

        [Fact]
        public void WithTheSourceFeatureOffNoSourceIsOpened()
        {
            using var backend = new Backend();
            Game game = SourceOpen();
            // Counts the requests already sent during setup, so the check below compares against
            // this baseline.
            int opened = backend.Sent("OPEN_SOURCE").Count;

            Backend.Main.Resolve<SignalBus>().Fire(new FeatureSettings { { "source", new FeatureSetting { IsActive = false } } });
            // The two taps match the ready-then-open sequence in Open, so the card would open if
            // the feature were still on.
            game.Run("tap " + FirstEntry);
            Engine.Frames(30);
            game.Run("tap " + FirstEntry);
            Engine.Frames(30);

            Assert.Equal(opened, backend.Sent("OPEN_SOURCE").Count);
            Assert.Contains("_mainTextLabel \"featureDisabled\"", game.Touch.Screen());
        }

        private static Game SourceOpen()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            Assert.True(Engine.RunUntil(() => PlayerPrefs.HasKey("TutorialSourceCollected"), 300));
            Backend.Open(States.Source);
            Assert.True(game.WaitFor(States.Source, 300));
            // Entry 2 is awaited as well, because the tests open both entries and need their
            // details loaded.
            Assert.True(Engine.RunUntil(() => Entry(2) != null && Entry(2).SourceDetails != null, 300));
            return game;
        }

        private static SourceEntry Entry(int sourceId)
        {
            // Returns null when no entry carries that source ID. Entries whose SourceData is still
            // null are skipped.
            return UnityEngine.Object.FindObjectsOfType<SourceEntry>().FirstOrDefault(e => e.SourceData?.SourceId == sourceId);
        }

        /// <summary>A tap on the card readies it, a second opens it; the opening plays to its end, the rewards showing.</summary>
        private static void Open(Game game, SourceEntry entry)
        {
            // Waits until the game is idle, so the first click is not taken while a previous
            // animation or popup is still running.
            Assert.True(Engine.RunUntil(Game.Idle, 300));
            entry.OnCardButtonClicked();
            Engine.Frames(30);
            entry.OnCardButtonClicked();
            Assert.True(Engine.RunUntil(() => Backend.Find<RewardPopup>() != null, 600));
            // The opening plays on a little after the rewards show.
            Engine.Frames(45);
        }

        private static void Close(Game game)
        {
            game.Run("tap StaticCanvas/Popups/RewardPopup(Clone)/_okButton");
            // The next open must not begin until the popup has actually gone.
            Assert.True(Engine.RunUntil(() => Backend.Find<RewardPopup>() == null, 300));
            Engine.Frames(30);
        }

        /// <summary>Source data with a 100 s free timer, last claimed at that time (ms since 1970).</summary>
        private static SourceData Claimed(long lastClaimed, int uses)
        {
            return new SourceData { SourceId = 1, RemainingUses = uses, LastClaimed = lastClaimed, Costs = new SourceCostData { Timer = 100 } };
        }
    }
}
