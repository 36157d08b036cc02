/*
 * Covers news, the chat, Settings and support tickets from the Lounge. Each test launches a game
 * through Lounge, and some launch a second game on the first one's data folder, game.Data, to
 * check what survives a relaunch. Resolve uses the container of the SceneContext that lists the
 * Main contract, and Settings reads a saved key from PlayerPrefs.json in that folder. Ticket
 * answers come from outside the frame loop, so the support tests wait with WaitOutside and count
 * the tickets that SceneTable.SupportServer holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CaldaNex.Chat;
using CaldaNex.Interfaces;
using GameSparks.Core;
using I2.Loc;
using Newtonsoft.Json.Linq;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>News, the instance chat, the Settings view and support tickets, reached from the Lounge.</summary>
    public class SocialTests
    {
        /// <summary>
        /// Sender id used for the chat message pushed as another player's.
        /// </summary>
        private const string OtherPlayer = "7a8b9c0d1e2f4a5b6c7d8e9f00112233";

        private static Game Lounge(string data = null)
        {
            // Passing an earlier game's Data starts the new game on the same saved files, as a
            // relaunch.
            var game = new Game(data);
            Assert.True(game.WaitFor(States.Lounge));
            return game;
        }

        private static T Resolve<T>()
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().First(c => c.ContractNames.Contains("Main")).Container.Resolve<T>();
        }

        /// <summary>Runs frames until the condition holds, waiting in real time for answers from outside the game.</summary>
        private static bool WaitOutside(Func<bool> condition)
        {
            // Steps the engine with a 1 ms sleep until the condition holds or 5000 ms pass, then
            // checks once more, so a change made during the last wait still counts.
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 5000)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            return condition();
        }

        private static string Settings(Game game, string key)
        {
            // Reads the value straight from the file, so an assertion shows what was saved and not
            // only what is held in memory.
            return (string)JObject.Parse(File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.json")))[key];
        }

        [Fact]
        public void NewsShowsTheArticlesOfTheTermsAndMarksATappedOneRead()
        {
            var game = Lounge();

            // Two articles start unread; tapping season records it under readNews, selects its
            // border material and leaves one unread.
            game.Run("tap Lounge/MainMenuView/News");
            Assert.True(game.WaitFor(States.News));
            string screen = game.Touch.Screen();
            Assert.Contains("Title \"Season one is live\"", screen);
            Assert.Contains("ShortDescription \"Sparks packs at a lower price.\"", screen);
            Assert.Equal(2, Resolve<INewsController>().UnreadArticles);

            game.Run("tap News/NewsView/Articles/season");

            Assert.Equal("News/season", Settings(game, "readNews"));
            Assert.Equal("Selected", Touchscreen.Find("News/NewsView/Articles/season/_boarderImage").GetComponent<UnityEngine.UI.Image>().material.name);
            Assert.Equal(1, Resolve<INewsController>().UnreadArticles);
            // The offers article's link leads to the Shop.
            game.Run("tap News/NewsView/Articles/offers/OpenLink");
            Assert.True(game.WaitFor(States.Shop));
        }

        [Fact]
        public void ReadFlagsAreKeptAcrossLaunches()
        {
            var game = Lounge();
            INewsController news = Resolve<INewsController>();
            // Marks offers read in the first launch; after the relaunch on the same data it stays
            // read while season stays unread.
            news.MarkAsRead(news.GetNewsArticles().First(a => a.Identifier == "News/offers"));

            Lounge(game.Data);

            var articles = Resolve<INewsController>().GetNewsArticles();
            Assert.True(articles.Single(a => a.Identifier == "News/offers").WasRead);
            Assert.False(articles.Single(a => a.Identifier == "News/season").WasRead);
            Assert.Equal(1, Resolve<INewsController>().UnreadArticles);
        }

        [Fact]
        public void ChatShowsTheHistorySendsMessagesAndSkipsEmptyOnes()
        {
            var game = Lounge();
            // The history holds two unread messages, which the chat button's badge shows.
            Assert.True(Engine.RunUntil(() => Resolve<IChatController>().UnreadMessages == 2, 300));
            Assert.Equal("2", Touchscreen.Find("Lounge/MainMenuView/ChatButton/Unread/Count").GetComponent<TMPro.TMP_Text>().text);

            // The typed tags come back escaped with noparse under an empty name, and the
            // whitespace-only message adds nothing. The list then has three lines, two from the
            // history and one new, and opening the chat removes the unread badge.
            game.Run("tap Lounge/MainMenuView/ChatButton", "type Lounge/MainMenuView/Chat/Input Hello <b>pilots</b>", "tap Lounge/MainMenuView/Chat/Send");
            Engine.Frames(10);
            game.Run("type Lounge/MainMenuView/Chat/Input    ", "tap Lounge/MainMenuView/Chat/Send");
            Engine.Frames(10);

            string messages = Touchscreen.Find("Lounge/MainMenuView/Chat/Messages").GetComponent<TMPro.TMP_Text>().text;
            Assert.Contains("<b>Vanguard</b>: Anyone up for the arena tonight?", messages);
            Assert.Contains("<color=#ffffff><b></b>: Hello <noparse><</noparse>b>pilots<noparse><</noparse>/b></color>", messages);
            Assert.Equal(3, messages.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.DoesNotContain("Unread", game.Touch.Screen());
        }

        [Fact]
        public void UnreadCountFollowsPushesFromOthersAndTheLastReadMessage()
        {
            var game = Lounge();
            Assert.True(Engine.RunUntil(() => Resolve<IChatController>().UnreadMessages == 2, 300));
            // Opening and closing the chat saves the last shown message id as lastReadChatMessage.
            game.Run("tap Lounge/MainMenuView/ChatButton", "tap Lounge/MainMenuView/Chat/Close");
            Assert.Equal("0a1b2c3d4e5f40718293a4b5c6d7e8f9", Settings(game, "lastReadChatMessage"));

            ((GameServer.Server)GS.Transport).Chat(OtherPlayer, "Nightjar", "Salary is in!");
            Engine.Frames(10);

            Assert.Equal(1, Resolve<IChatController>().UnreadMessages);
            Assert.Equal("1", Touchscreen.Find("Lounge/MainMenuView/ChatButton/Unread/Count").GetComponent<TMPro.TMP_Text>().text);

            Lounge(game.Data);
            Assert.True(Engine.RunUntil(() => Resolve<IChatController>().UnreadMessages == 1, 300));
        }

        [Fact]
        public void TheEffectsSwitchMutesTheEffectsAlone()
        {
            var game = Lounge();
            game.Run("tap StaticCanvas/Header/Settings");
            Assert.True(game.WaitFor(States.Settings));

            // Muting the effects zeroes only the effect volume; the global mute stays off and the
            // music volume stays above 0.
            game.Run("tap Settings/SettingsView/MuteEffects", "frames 15");
            IAudioController audio = Resolve<IAudioController>();
            Assert.Equal(0f, audio.EffectVolume);
            Assert.False(audio.Mute);
            Assert.True(audio.MusicVolume > 0);
        }

        [Fact]
        public void SettingsReachAudioLanguageAndConsoleAndAreSavedOnLeaving()
        {
            var game = Lounge();
            game.Run("tap StaticCanvas/Header/Settings");
            Assert.True(game.WaitFor(States.Settings));
            // The console key opens nothing until the console is switched on; opened, it e-mails the log.
            string mail = Path.Combine(game.Data, "console_log.txt");
            // Before the console is switched on, the key writes no log file.
            game.Run("key `", "frames 2");
            Assert.False(File.Exists(mail));

            // Sets the music slider to 0.2, taps both mute switches, picks German, switches the
            // console on and taps the Discord button, whose link is opened.
            game.Run("type Settings/SettingsView/Music 0.2", "tap Settings/SettingsView/Mute", "tap Settings/SettingsView/MuteEffects",
                "type Settings/SettingsView/Language German", "tap Settings/SettingsView/DebugConsole", "tap Settings/SettingsView/Discord");
            Engine.Frames(15);
            game.Run("key `", "frames 2");

            IAudioController audio = Resolve<IAudioController>();
            // For the slider's 0.2, both the controller and the menu music already playing end at
            // 0.04; Mute is on, the language is German, and the console sits under
            // DontDestroyOnLoad.
            Assert.Equal(0.04f, audio.MusicVolume, 3);
            // The menus' music, playing since the launch, follows the setting.
            Assert.Equal(0.04f, UnityEngine.Object.FindObjectOfType<CaldaNex.Components.AudioBackgroundMusicObject>().GetComponent<AudioSource>().volume, 3);
            Assert.True(audio.Mute);
            Assert.Equal("German", LocalizationManager.CurrentLanguage);
            Assert.Contains("DebugConsole", game.Touch.Screen().Split("# DontDestroyOnLoad")[1]);
            // Once opened, the console writes the log, including the sparks balance, to
            // console_log.txt and shows the translated email-sent notice.
            Assert.Contains("Sparks: 100", File.ReadAllText(mail));
            Assert.Contains(LocalizationManager.GetTranslation("Notices/email-sent"), game.Touch.Screen());
            Assert.Equal("https://www.example.com/discord", Application.OpenedUrls.Last());

            // Leaving Settings saves them: the first account in the server's accounts.json gets
            // German and volumeMusic 20, which is the slider's 0.2 as a percentage, and
            // cachedSettings in PlayerPrefs holds the same volume.
            game.Run("tap StaticCanvas/Header/Back");
            Assert.True(game.WaitFor(States.Lounge));
            JObject kept = null;
            // Rereads the file until the first account has a Settings object.
            Assert.True(Engine.RunUntil(() => (kept = JObject.Parse(File.ReadAllText(Path.Combine(game.Data, "GameServer", "accounts.json")))["Accounts"][0]["Settings"] as JObject) != null, 300));
            Assert.Equal("German", (string)kept["language"]);
            Assert.Equal(20, (int)kept["volumeMusic"]);
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("cachedSettings").Contains("\"volumeMusic\":20"), 60));

            // A relaunch on the same data shows the slider at 0.2 and the German label.
            var again = Lounge(game.Data);
            again.Run("tap StaticCanvas/Header/Settings");
            Assert.True(again.WaitFor(States.Settings));
            Assert.Contains("Music [slider 0.2]", again.Touch.Screen());
            Assert.Contains("Label \"German\"", again.Touch.Screen());
        }

        [Fact]
        public void ResetDataDeletesTheEncryptedCachesAndQuits()
        {
            var game = Lounge();
            // Before the reset, some cache_*.dat other than cache_collections.dat exists; after
            // the right button confirms, the game asks to quit and only cache_collections.dat may
            // remain.
            Assert.Contains(Directory.GetFiles(game.Data, "cache_*.dat"), f => !f.EndsWith("cache_collections.dat"));
            game.Run("tap StaticCanvas/Header/Settings");
            Assert.True(game.WaitFor(States.Settings));

            game.Run("tap Settings/SettingsView/ResetData", "frames 5", "tap StaticCanvas/Popups/NoticePopup(Clone)/_rightButton/Button");

            Assert.True(Engine.QuitRequested);
            Assert.DoesNotContain(Directory.GetFiles(game.Data, "cache_*.dat"), f => !f.EndsWith("cache_collections.dat"));
        }

        private static void Ticket(Game game, string type, string subject, string comment)
        {
            // Picks the kind through a type command on the form, then types the subject and
            // comment straight into their fields before submitting.
            game.Run("tap Settings/SettingsView/Support", "type Settings/SettingsView/SupportTicket/Type " + type);
            Touchscreen.Type(Touchscreen.Find("Settings/SettingsView/SupportTicket/Subject"), subject);
            Touchscreen.Type(Touchscreen.Find("Settings/SettingsView/SupportTicket/Comment"), comment);
            game.Run("tap Settings/SettingsView/SupportTicket/Submit");
        }

        [Fact]
        public void SupportTicketsOfEachKindReachTheTicketService()
        {
            var game = Lounge();
            game.Run("tap StaticCanvas/Header/Settings");
            Assert.True(game.WaitFor(States.Settings));
            // SupportServer may be null before any ticket has been sent, so the count then starts
            // at 0; the new tickets are read from that offset.
            int before = SceneTable.SupportServer?.Tickets.Count ?? 0;

            Ticket(game, "Report", "Arena list stays empty", "Nothing shows after refresh.");
            // The report is thanked with a notice, which is closed before the bug ticket; the bug
            // form closing shows that ticket was accepted.
            Assert.True(WaitOutside(() => game.Touch.Screen().Contains("Thank you! Your ticket was sent.")));
            game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button", "frames 2");
            Ticket(game, "Bug", "Freeze in battle", "The screen stops after round two.");
            Assert.True(WaitOutside(() => !game.Touch.Screen().Contains("SupportTicket")));

            JObject report = SceneTable.SupportServer.Tickets[before], bug = SceneTable.SupportServer.Tickets[before + 1];
            Assert.Equal("Arena list stays empty", (string)report["subject"]);
            // The tags carry the version and the kind in lower case; the report has no upload,
            // while the bug ticket has one.
            Assert.Equal(new[] { "v.0.0.0.0", "report" }, report["tags"].ToObject<string[]>());
            Assert.Empty(report["uploads"]);
            Assert.Equal("bug", (string)bug["tags"][1]);
            Assert.Single(bug["uploads"]);
        }

        [Fact]
        public void EmptyOrRefusedTicketsLeaveTheFormOpen()
        {
            var game = Lounge();
            game.Run("tap StaticCanvas/Header/Settings");
            Assert.True(game.WaitFor(States.Settings));
            int before = SceneTable.SupportServer?.Tickets.Count ?? 0;

            // An empty subject is rejected in the game with a notice.
            game.Run("tap Settings/SettingsView/Support", "tap Settings/SettingsView/SupportTicket/Submit", "frames 30");
            Assert.Contains("_mainTextLabel \"Please enter a subject.\"", game.Touch.Screen());
            game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button");

            // A whitespace-only subject gets past that check but is refused from outside, so no
            // ticket is stored and the form keeps the comment.
            Ticket(game, "Feature", "   ", "A dark mode, please.");
            Assert.True(WaitOutside(() => game.Touch.Screen().Contains("The ticket could not be submitted.")));

            Assert.Equal(before, SceneTable.SupportServer.Tickets.Count);
            Assert.Contains("Comment [input \"A dark mode, please.\"]", game.Touch.Screen());
        }
    }
}
