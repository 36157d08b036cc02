/*
 * Drives the game's account flows end to end. Each test starts its own AccountServer, boots a Game
 * on that server's folder, and sends taps and typed text through Run. It then checks the view
 * reached, how many requests of each kind reached the server, and what the server, Keychain and
 * PlayerPrefs hold afterwards. NewDevice marks the account as not created in the copied
 * authentication data, so the game stops at the Login view. A plain AccountServer lets the game go
 * straight to the Lounge. Invalid input is entered before valid input within a test, and the
 * request counts show whether the invalid tries reached the server.
 */
using CaldaNex.Interfaces;
using FSG.iOSKeychain;
using UnityEngine;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>Guest account, email login and saved accounts, password reset, registration, player name, logout.</summary>
    public class AccountTests
    {
        /// <summary>A new device the server has made no game account for yet: the start stops at the Login view.</summary>
        private static AccountServer NewDevice()
        {
            // Sets playerFlags.accountCreated to false in the copied authentication.json before
            // the game starts.
            return new AccountServer(data => AccountServer.Edit(data, "authentication", a => a["playerFlags"]["accountCreated"] = false));
        }

        private static string Screen(Game game)
        {
            // Returns the on-screen text that the tests search, for example a label's quoted text
            // or a popup's name such as "NoticePopup(Clone)".
            return game.Touch.Screen();
        }

        [Fact]
        public void GuestAccountIsCreatedFromTheLoginViewAndLoadsIntoTheLounge()
        {
            using (AccountServer server = NewDevice())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Login));

                game.Run("tap Login/LoginView/CreatePanel/CreateAccount");

                Assert.True(game.WaitFor(States.Lounge));
                // Exactly one CREATE_ACCOUNT, so the tap did not produce a second creation
                // request.
                Assert.Equal(1, server.Count("CREATE_ACCOUNT"));
                Assert.Single(server.Accounts[0]["Characters"]);
                // The Keychain entry "AccountWithoutName" holding "1" shows that the new guest
                // account is known to have no player name yet.
                Assert.Equal("1", Keychain.GetValue("AccountWithoutName"));
            }
        }

        [Fact]
        public void EmailLoginChecksEmailAndPasswordBeforeSendingThenLoadsTheAccountAndSavesIt()
        {
            using (AccountServer server = NewDevice())
            {
                // Seeding before the Game is created puts the account on the server before the
                // game first talks to it.
                server.Seed("nova@example.com", "Secret123", "Nova");
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Login));
                // The first try uses "nova.example.com", which has no "@", so it must be refused
                // before anything is sent.
                game.Run("tap Login/LoginView/CreatePanel/HaveAccount", "type Login/LoginView/LoginPanel/Email nova.example.com",
                    "type Login/LoginView/LoginPanel/Password Secret123", "tap Login/LoginView/LoginPanel/Login");
                // Gives the notice five frames to appear before the screen is read.
                Engine.Frames(5);
                Assert.Contains("\"Please enter a valid email address.\"", Screen(game));
                // The second try has a valid email but a blank password, typed with no text after
                // the path.
                game.Run("type Login/LoginView/LoginPanel/Email nova@example.com", "type Login/LoginView/LoginPanel/Password",
                    "tap Login/LoginView/LoginPanel/Login");

                game.Run("type Login/LoginView/LoginPanel/Password Secret123", "tap Login/LoginView/LoginPanel/Login");

                Assert.True(game.WaitFor(States.Lounge));
                Assert.Equal("nova@example.com", AccountServer.Resolve<IAccountManagementController>().Account.PlayerDocument.PlayerEmail.Email);
                Assert.Equal(new[] { "nova@example.com" }, AccountServer.Resolve<ICredentialsController>().SavedCredentials);
                // A single AuthenticationRequest shows that neither refused try reached the
                // server; only the third one did.
                Assert.Equal(1, server.Count(".AuthenticationRequest"));
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedWithANoticeAndForgetsTheSavedAccounts()
        {
            using (AccountServer server = NewDevice())
            {
                server.Seed("nova@example.com", "Secret123", "Nova");
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Login));

                game.Run("tap Login/LoginView/CreatePanel/HaveAccount", "type Login/LoginView/LoginPanel/Email nova@example.com",
                    "type Login/LoginView/LoginPanel/Password Secret999", "tap Login/LoginView/LoginPanel/Login");
                // Waits until the notice popup shows, with 300 passed as the bound to RunUntil.
                Assert.True(Engine.RunUntil(() => Screen(game).Contains("NoticePopup(Clone)"), 300));

                Assert.Equal(States.Login, game.View.State);
                // A refused password leaves no saved accounts behind.
                Assert.Empty(AccountServer.Resolve<ICredentialsController>().SavedCredentials);
            }
        }

        [Fact]
        public void SavedAccountsAreSwitchedFromTheCharacterView()
        {
            using (AccountServer server = NewDevice())
            {
                server.Seed("nova@example.com", "Secret123", "Nova");
                server.Seed("vega@example.com", "Vega1234", "Vega");
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Login));
                game.Run("tap Login/LoginView/CreatePanel/HaveAccount", "type Login/LoginView/LoginPanel/Email nova@example.com",
                    "type Login/LoginView/LoginPanel/Password Secret123", "tap Login/LoginView/LoginPanel/Login");
                Assert.True(game.WaitFor(States.Lounge));
                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));
                game.Run("choose Character/CharacterView/Accounts Add account",
                    "type Character/CharacterView/AddAccount/User vega@example.com", "type Character/CharacterView/AddAccount/Password Vega1234",
                    "tap Character/CharacterView/AddAccount/Add");
                Assert.True(game.WaitFor(States.Lounge));
                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));
                Assert.Contains("Label \"vega@example.com\"", Screen(game));

                game.Run("choose Character/CharacterView/Accounts nova@example.com");

                Assert.True(game.WaitFor(States.Lounge));
                Assert.Equal("nova@example.com", AccountServer.Resolve<IAccountManagementController>().Account.PlayerDocument.PlayerEmail.Email);
                // Three sign-ins: nova at the login, vega through Add account, and nova again when
                // picked from the saved accounts.
                Assert.Equal(3, server.Count(".AuthenticationRequest"));
            }
        }

        [Fact]
        public void PasswordResetIsSentOnlyForAnEmailAndShowsItsToast()
        {
            using (AccountServer server = NewDevice())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Login));
                // "nova@" is not a full address, so SendReset must not send it.
                game.Run("tap Login/LoginView/CreatePanel/HaveAccount", "type Login/LoginView/LoginPanel/ResetEmail nova@",
                    "tap Login/LoginView/LoginPanel/SendReset");

                game.Run("type Login/LoginView/LoginPanel/ResetEmail nova@example.com", "tap Login/LoginView/LoginPanel/SendReset");

                Assert.True(Engine.RunUntil(() => Screen(game).Contains("\"We sent you an email.\""), 300));
                // One RESET_PASSWORD, for the full address only.
                Assert.Equal(1, server.Count("RESET_PASSWORD"));
            }
        }

        [Fact]
        public void RegisterPopupChecksThePasswordThenRegistersTheGuestAccount()
        {
            // A plain server whose account already exists, so the game starts in the Lounge as a
            // guest.
            using (var server = new AccountServer())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));
                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));
                // "starlight7" has a lower-case letter and a number but no upper-case letter, so
                // the password rule at 525 refuses it.
                game.Run("tap Character/CharacterView/Register", "type StaticCanvas/RegisterPopup(Clone)/_emailField nova@example.com",
                    "type StaticCanvas/RegisterPopup(Clone)/_passwordField starlight7", "type StaticCanvas/RegisterPopup(Clone)/_verifyField starlight7",
                    "tap StaticCanvas/RegisterPopup(Clone)/Register");
                Engine.Frames(5);
                Assert.Contains("\"The password needs at least 8 characters, with an upper-case letter, a lower-case letter and a number.\"", Screen(game));
                // Closes the notice first. It then enters a valid password with a verify field
                // that differs from it (Secret123 against Secret124), which must also be refused.
                game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button",
                    "type StaticCanvas/RegisterPopup(Clone)/_passwordField Secret123", "type StaticCanvas/RegisterPopup(Clone)/_verifyField Secret124",
                    "tap StaticCanvas/RegisterPopup(Clone)/Register");

                // Only now do both fields match.
                game.Run("type StaticCanvas/RegisterPopup(Clone)/_verifyField Secret123", "tap StaticCanvas/RegisterPopup(Clone)/Register");

                Assert.True(game.WaitFor(States.Lounge));
                Assert.Equal("nova@example.com", (string)server.Accounts[0]["Email"]);
                Assert.Equal(1, PlayerPrefs.GetInt("registered"));
                // One REGISTER_PLAYER shows that the two refused tries sent nothing.
                Assert.Equal(1, server.Count("REGISTER_PLAYER"));
                Assert.Contains("\"Your account is registered.\"", Screen(game));
            }
        }

        [Fact]
        public void SetNamePopupRefusesANameOutOfRangeThenNamesThePlayer()
        {
            using (var server = new AccountServer())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));
                // The game opens the name popup by itself after reaching the Lounge.
                Assert.True(Engine.RunUntil(() => Screen(game).Contains("SetNamePopup(Clone)"), 300));
                // "Al" has 2 characters and "Fourteen_chars" has 14. Both must be refused, which
                // the single SET_PLAYERNAME at 558 confirms.
                foreach (string name in new[] { "Al", "Fourteen_chars" })
                {
                    game.Run("type StaticCanvas/SetNamePopup(Clone)/_inputField " + name, "tap StaticCanvas/SetNamePopup(Clone)/_button", "frames 10");
                }

                game.Run("type StaticCanvas/SetNamePopup(Clone)/_inputField Nova", "tap StaticCanvas/SetNamePopup(Clone)/_button", "frames 10");

                Assert.True(Engine.RunUntil(() => !Screen(game).Contains("SetNamePopup(Clone)"), 300));
                Assert.Equal("Nova", (string)server.Accounts[0]["DisplayName"]);
                // Naming the player removes the "AccountWithoutName" Keychain entry that account
                // creation set.
                Assert.Null(Keychain.GetValue("AccountWithoutName"));
                Assert.Equal(1, server.Count("SET_PLAYERNAME"));
            }
        }

        [Fact]
        public void LogoutFromTheCharacterViewReturnsToLoginAndSignsInWithTheDevice()
        {
            using (var server = new AccountServer())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));
                game.Run("tap StaticCanvas/Header/PlayerInfo");
                Assert.True(game.WaitFor(States.Character));

                // The second tap confirms the logout in the notice popup.
                game.Run("tap Character/CharacterView/Logout", "tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button");

                Assert.True(game.WaitFor(States.Login));
                // Two device sign-ins: one at the first start and one after logging out.
                Assert.True(Engine.RunUntil(() => server.Count(".DeviceAuthenticationRequest") == 2, 300));
                Assert.Null(AccountServer.Resolve<IAccountManagementController>().Account);
            }
        }

        [Fact]
        public void SessionTerminatedPushShowsANoticeThenLogsOut()
        {
            using (var server = new AccountServer())
            {
                var game = new Game(server.Folder);
                Assert.True(game.WaitFor(States.Lounge));

                // The server pushes the session end itself; the game sends no request for it.
                server.Server.TerminateSession();
                Assert.True(Engine.RunUntil(() => Screen(game).Contains("\"You were logged in on another device.\""), 100));
                game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button");

                Assert.True(game.WaitFor(States.Login));
            }
        }
    }
}
