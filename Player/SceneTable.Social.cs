/*
 * Builds the news card prefab, the Lounge chat and its unread badge, the Settings view's controls
 * with the support ticket form, the debug console holder and the support settings asset. Each
 * builder makes named children, fills the components' fields by name through Set or SetCounter,
 * and attaches the given view methods as listeners, so every field string must match a field the
 * component declares. Wire, DropdownField, SliderField, ToggleField and SwitchField each create
 * one named control under a parent and return it, or attach its listener. SupportSettings starts
 * the local ticket server on its first call and keeps it in SupportServer for later calls.
 */
using System.Collections.Generic;
using System.Reflection;
using CaldaNex;
using CaldaNex.Chat;
using CaldaNex.Components;
using CaldaNex.View;
using CaldaNex.View.Notices;
using CaldaNex.View.Support;
using I2.Loc;
using Opencoding.Console;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>What the editor's scenes held for the news, the instance chat, the settings and the support tickets.</summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// One agent identity and one token serve both the local ticket server and the settings
        /// asset, so the two agree.
        /// </summary>
        private const string SupportAgent = "support@caldanex.local";
        private const string SupportToken = "caldanex-local-token";

        /// <summary>The ticket service the ZendeskSettings asset points at: one on this machine for the whole run.</summary>
        public static Zendesk.SupportServer SupportServer { get; private set; }

        /// <summary>A news card: title, subline and descriptions are localized texts; the card itself is the button that selects it.</summary>
        private static GameObject NewsArticleCardPrefab()
        {
            // The card's root object is itself the button, stored as _button.
            GameObject card = Engine.NewPrefab("NewsArticleCard", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
            var component = card.AddComponent<NewsArticleCard>();
            Set(component, "_button", card.GetComponent<UnityEngine.UI.Button>());
            foreach (string label in new[] { "Title", "Subline", "Description", "ShortDescription" })
            {
                GameObject text = Engine.NewPrefab(label, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(Localize));
                text.transform.SetParent(card.transform, false);
                // The field name is built from the label with its first letter lowered, so
                // "ShortDescription" fills "_shortDescriptionLabel".
                Set(component, "_" + char.ToLowerInvariant(label[0]) + label.Substring(1) + "Label", text.GetComponent<Localize>());
            }
            GameObject openLink = Engine.NewPrefab("OpenLink", typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
            openLink.transform.SetParent(card.transform, false);
            Set(component, "_openLinkButton", openLink.GetComponent<UnityEngine.UI.Button>());
            foreach (string look in new[] { "Selected", "SelectedUnread", "Default", "DefaultUnread" })
            {
                // Each look becomes a material named after it, with "SelectedUnread" filling
                // "_selectedUnreadColor".
                Set(component, "_" + char.ToLowerInvariant(look[0]) + look.Substring(1) + "Color", new Material(Shader.Find("UI/Default")) { name = look });
            }
            Placeholders.Fill(card);
            return card;
        }

        /// <summary>The Lounge's News button, and its chat: a button with the unread count opening the chat panel.</summary>
        private static void LoungeChatAndNews(MainMenuView view)
        {
            Button(view.gameObject, "News", States.News);
            GameObject panel = Child(view.gameObject, "Chat");
            var chat = panel.AddComponent<PlayerChat>();
            Set(chat, "_label", Child(panel, "Messages", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(chat, "_input", Child(panel, "Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>());
            Wire(panel, "Send", chat.SendMessage);
            Wire(panel, "Close", () => panel.SetActive(false));
            Bound(chat);
            // The chat panel starts hidden after wiring; the ChatButton listener shows it and the
            // Close button hides it again.
            panel.SetActive(false);

            // Wire returns the created button object, so the counter and both badges are hung on
            // the chat button.
            GameObject open = Wire(view.gameObject, "ChatButton", () => panel.SetActive(true));
            var counter = open.AddComponent<UnreadChatCounter>();
            GameObject badge = Child(open, "Unread");
            // SetCounter is needed because these fields are declared on NotificationCounter, and
            // reflection with NonPublic on the derived counter type does not find private fields
            // of its base class.
            SetCounter(counter, "_useText", true);
            SetCounter(counter, "_rTRound", badge.transform);
            SetCounter(counter, "_label", Child(badge, "Count", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            // Only the wide badge starts hidden; the round badge stays active.
            GameObject wideBadge = Child(open, "UnreadMany");
            wideBadge.SetActive(false);
            SetCounter(counter, "_rTGreater", wideBadge.transform);
            SetCounter(counter, "_labelGreater", Child(wideBadge, "Count", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Bound(counter);
        }

        /// <summary>The Settings view's controls, wired to its public methods as the scene's events were, and the support ticket form.</summary>
        private static void SettingsScene(SettingsView view)
        {
            GameObject root = view.gameObject;
            Set(view, "_langaugeDropdown", DropdownField(root, "Language"));
            Set(view, "_musicSlider", SliderField(root, "Music", view.SetMusicVolume));
            Set(view, "_effectSlider", SliderField(root, "Effects", view.SetEffectVolume));
            Set(view, "_autoCompleteSwitch", SwitchField(root, "AutoCompleteWarning", view.GameWarnings));
            Set(view, "_noticeSwitch", SwitchField(root, "PushNotifications", view.PushNotifications));
            Set(view, "_debugSwitch", SwitchField(root, "DebugConsole", view.SetDebugState));
            // The three mute toggles keep no view field; they only pass their new value to the
            // view's methods.
            ToggleField(root, "Mute", view.MuteSound);
            ToggleField(root, "MuteMusic", view.MuteMusic);
            ToggleField(root, "MuteEffects", view.MuteEffects);
            Wire(root, "TermsOfService", view.OpenLegalInfo);
            Wire(root, "HelpAndSupport", view.OpenHelpAndSupport);
            Wire(root, "YouTube", view.OpenYoutubeExternal);
            Wire(root, "Instagram", view.OpenInstagramExternal);
            Wire(root, "Discord", view.OpenDiscordExternal);
            Wire(root, "Facebook", view.OpenFacebookExternal);
            Wire(root, "ResetData", view.ResetGameData);
            Wire(root, "Logout", view.Logout);

            GameObject form = Child(root, "SupportTicket");
            var panel = form.AddComponent<SupportTicketPanel>();
            TMP_Dropdown type = DropdownField(form, "Type");
            // The options are appended in this order, so index 0 is "Bug" and index 3 is
            // "Billing".
            type.AddOptions(new List<string> { "Bug", "Report", "Feature", "Billing" });
            Set(panel, "dropdownOptions", type);
            foreach (string field in new[] { "Name", "Email", "Subject", "Comment" })
            {
                // Each field name is the lowered label plus "Field", so "Email" fills
                // "emailField".
                Set(panel, field.ToLowerInvariant() + "Field", Child(form, field, typeof(TMP_InputField)).GetComponent<TMP_InputField>());
            }
            // The Submit button is both wired to SubmitTicket and stored as submitButton.
            Set(panel, "submitButton", Wire(form, "Submit", panel.SubmitTicket).GetComponent<UnityEngine.UI.Button>());
            Wire(form, "Close", panel.CloseTicketPanel);
            // The form stays hidden until the Settings view's Support button calls Show.
            form.SetActive(false);
            Wire(root, "Support", panel.Show);
        }

        /// <summary>The debug console, shown and hidden as the saved setting changes.</summary>
        private static void DebugConsoleObject()
        {
            var root = new GameObject("DebugConsoleState");
            var setter = root.AddComponent<DebugConsoleStateSetter>();
            var console = new GameObject("DebugConsole");
            console.transform.SetParent(root.transform, false);
            // The console object starts inactive while its holder stays active; the setter is
            // given the console to switch on and off.
            console.SetActive(false);
            console.AddComponent<DebugConsole>();
            Set(setter, "_debugConsoleGameObject", console);
        }

        /// <summary>The ZendeskSettings asset: the API token and the ticket service on this machine.</summary>
        private static UnityEngine.Object SupportSettings()
        {
            // ??= starts the server only when none exists yet, so repeated calls reuse one server
            // for the whole run.
            SupportServer ??= Zendesk.SupportServer.Start(SupportAgent, SupportToken);
            var asset = Asset<ZendeskSettings>(ZendeskSettings.zendeskSettingsAssetName);
            Set(asset, "token", SupportToken);
            Set(asset, "agentEmail", SupportAgent);
            // If Address ends with a slash, requestUri drops it, while faqUrl appends "hc/faq"
            // straight after it, giving no doubled slash.
            Set(asset, "requestUri", SupportServer.Address.ToString().TrimEnd('/'));
            Set(asset, "faqUrl", SupportServer.Address + "hc/faq");
            return asset;
        }

        /// <summary>Sets a field NotificationCounter declares, on any of its kinds.</summary>
        private static void SetCounter(NotificationCounter counter, string field, object value)
        {
            // Only non-public instance fields are looked up; a public or misspelled name makes
            // GetField return null and SetValue then throws.
            typeof(NotificationCounter).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(counter, value);
        }

        internal static GameObject Wire(GameObject parent, string name, UnityAction click)
        {
            // Every wired control carries an Image next to its Button.
            GameObject go = Child(parent, name, typeof(Image), typeof(UnityEngine.UI.Button));
            go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(click);
            return go;
        }

        private static TMP_Dropdown DropdownField(GameObject parent, string name)
        {
            var dropdown = Child(parent, name, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            // A new Label child becomes the caption, where the dropdown writes its selected
            // option's text.
            dropdown.captionText = Child(dropdown.gameObject, "Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            return dropdown;
        }

        private static Slider SliderField(GameObject parent, string name, UnityAction<float> changed)
        {
            var slider = Child(parent, name, typeof(Slider)).GetComponent<Slider>();
            // The listener receives the slider's new value on each change.
            slider.onValueChanged.AddListener(changed);
            return slider;
        }

        private static void ToggleField(GameObject parent, string name, UnityAction<bool> changed)
        {
            Child(parent, name, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(changed);
        }

        private static UISwitch SwitchField(GameObject parent, string name, UnityAction<bool> changed)
        {
            var uiSwitch = Child(parent, name, typeof(UISwitch)).GetComponent<UISwitch>();
            // The listener is attached to OnTransitionComplete rather than to a value-changed
            // event.
            uiSwitch.OnTransitionComplete.AddListener(changed);
            return uiSwitch;
        }
    }
}
