using CaldaNex.Assets.Scripts.Components;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using CaldaNex.UI.Popup;
using CaldaNex.View.Character;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Player.SceneTable;

namespace Player
{
    /// <summary>
    /// What the Login and Character scenes hold besides their view: the panels, input fields and
    /// buttons the editor wired to the view's properties and public methods; the buttons of the
    /// register popup, the server and character cards and the leveling popup.
    /// </summary>
    public static class AccountScenes
    {
        /// <summary>The flag atlas: a blank flag for each country the game server's servers name.</summary>
        public static void Register()
        {
            Resources.Register("Sheets/Flags", () => BlankAtlas("Flags", new[] { "EU", "US" }));
        }

        /// <summary>A sprite atlas of that name holding a blank sprite for each name given.</summary>
        internal static SpriteAtlas BlankAtlas(string name, System.Collections.Generic.IEnumerable<string> sprites)
        {
            var atlas = new SpriteAtlas { name = name };
            foreach (string sprite in sprites)
            {
                Sprite blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                blank.name = sprite;
                atlas.Add(blank);
            }
            return atlas;
        }

        /// <summary>The create-account panel (shown first) and the login panel with the password reset.</summary>
        public static void Login(LoginView view)
        {
            GameObject create = Child(view.gameObject, "CreatePanel");
            GameObject login = Child(view.gameObject, "LoginPanel");
            Wire(create, "CreateAccount", view.CreateAccount);
            Wire(create, "HaveAccount", () => Swap(create, login));
            Wire(create, "TermsOfService", view.OpenTermsOfService);
            Input(login, "Email", text => view.Username = text);
            Input(login, "Password", text => view.Password = text);
            Wire(login, "Login", view.Login);
            Wire(login, "NewAccount", () => Swap(login, create));
            Input(login, "ResetEmail", text => view.ForgotPasswordEmail = text);
            Wire(login, "SendReset", view.SubmitPasswordReset);
            Set(view, "_createAccountGameObject", create);
            Set(view, "_loginAccountGameObject", login);
        }

        /// <summary>Servers, a new character, the saved accounts, and the switch and delete popups.</summary>
        public static void Character(CharacterView view)
        {
            GameObject root = view.gameObject;
            view._serverContent = (RectTransform)Child(root, "Servers").transform;
            Set(view, "_characterName", Input(root, "CharacterName", null));
            Wire(root, "Create", view.CreateCharacter);
            Wire(root, "Register", view.RegisterUser);
            Wire(root, "Logout", view.Logout);
            Wire(root, "Switch", view.ShowSwitchCharacter);
            Wire(root, "Help", view.OpenHelpExternal);

            GameObject accounts = Child(root, "Accounts", typeof(TMP_Dropdown));
            var dropdown = accounts.GetComponent<TMP_Dropdown>();
            dropdown.captionText = Child(accounts, "Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            accounts.AddComponent<ListCredentials>();
            Set(view, "_otherAccounts", dropdown);
            GameObject add = Child(root, "AddAccount");
            Set(view, "_addAccount", add.transform);
            Set(view, "_addUser", Input(add, "User", null));
            Set(view, "_addPass", Input(add, "Password", null));
            Wire(add, "Add", view.AddUser);
            Wire(add, "Close", () => add.SetActive(false));

            GameObject switchPopup = Child(root, "SwitchPopup");
            view._switchTransform = (RectTransform)switchPopup.transform;
            view._activeCharacterCardSwitch = (RectTransform)Child(switchPopup, "Active").transform;
            view._characterSelectContent = (RectTransform)Child(switchPopup, "Characters").transform;
            Wire(switchPopup, "Close", () => switchPopup.SetActive(false));

            GameObject deleteList = Child(root, "DeleteList");
            view._activeCharacterCardDelete = (RectTransform)Child(deleteList, "Active").transform;
            view._characterDeleteContent = (RectTransform)Child(deleteList, "Characters").transform;
            Wire(deleteList, "Close", () => deleteList.SetActive(false));
            Wire(root, "Delete", () => deleteList.SetActive(true));

            GameObject deletePopup = Child(root, "DeletePopup");
            Set(view, "_deletePopup", deletePopup.transform);
            Set(view, "_deletePopupRank", Child(deletePopup, "Rank", typeof(Image)).GetComponent<Image>());
            Set(view, "_deletePopupRankLabel", Child(deletePopup, "RankLabel", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(view, "_deletePopupName", Child(deletePopup, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(view, "_deletePopupTeam", Child(deletePopup, "Team", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Wire(deletePopup, "Confirm", () =>
            {
                view.ConfirmDelete();
                deletePopup.SetActive(false);
            });
            Wire(deletePopup, "Cancel", () => deletePopup.SetActive(false));

            foreach (GameObject hidden in new[] { add, switchPopup, deleteList, deletePopup }) hidden.SetActive(false);
        }

        /// <summary>The register popup's buttons: send the form, read the terms of service, close.</summary>
        public static void RegisterPopupPrefab(GameObject prefab)
        {
            var register = prefab.GetComponent<Register>();
            Wire(prefab, "Register", register.RegisterUser);
            Wire(prefab, "TermsOfService", register.OpenTermsOfService);
            Wire(prefab, "Close", register.Close);
        }

        /// <summary>A server card is a button that picks its server.</summary>
        public static void ServerCardPrefab(GameObject prefab)
        {
            prefab.AddComponent<Button>().onClick.AddListener(prefab.GetComponent<ServerCard>().Select);
        }

        /// <summary>A character card is a button that picks its character, to switch to or to delete.</summary>
        public static void CharacterCardPrefab(GameObject prefab)
        {
            prefab.AddComponent<Button>().onClick.AddListener(prefab.GetComponent<Character_Card>().ShowInfo);
        }

        public static void LevelingPopupPrefab(GameObject prefab)
        {
            Wire(prefab, "Close", prefab.GetComponent<LevelingPopup>().Close);
        }

        private static void Swap(GameObject hide, GameObject show)
        {
            hide.SetActive(false);
            show.SetActive(true);
        }

        private static TMP_InputField Input(GameObject parent, string name, UnityAction<string> onEndEdit)
        {
            var input = Child(parent, name, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
            if (onEndEdit != null) input.onEndEdit.AddListener(onEndEdit);
            return input;
        }
    }
}
