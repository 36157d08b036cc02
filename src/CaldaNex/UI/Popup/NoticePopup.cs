/*
 * Shows a notice with a headline, a subline, a message and up to three buttons, built from a
 * Signal that Zenject passes in when the popup is created. The Manager subscribes to the signal
 * type, queues incoming signals and creates one popup at a time through the Factory. Construct
 * stores that manager and fills the UI at once. Dispose tells the manager to show the next queued
 * notice and then destroys this popup. The close buttons and the PopupButtons call Dispose unless
 * a NoDispose flag is set. The Signal constructors cover the common shapes of a notice, including
 * ones that look up error text by code.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex.Data;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.UI.Popup
{
    public class NoticePopup : BasePopup
    {
        #region properties
        [SerializeField, TabGroup("References")] private TextMeshProUGUI _headlineLabel;
        [SerializeField, TabGroup("References")] private TextMeshProUGUI _sublineLabel;
        [SerializeField, TabGroup("References")] private TextMeshProUGUI _mainTextLabel;
        [SerializeField, TabGroup("References")] private PopupButton _leftButton;
        [SerializeField, TabGroup("References")] private PopupButton _centerButton;
        [SerializeField, TabGroup("References")] private PopupButton _rightButton;
        [SerializeField, TabGroup("References")] private UnityEngine.UI.Button _closeButton;
        [SerializeField, TabGroup("References")] private UnityEngine.UI.Button _backgroundCloseButton;

        /// <summary>
        /// These sprites are public so each PopupButton can read them from its owning popup when it
        /// picks a look for its data.
        /// </summary>
        [TabGroup("Sprites")] public Sprite PositiveIcon;
        [TabGroup("Sprites")] public Sprite NegativeIcon;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundRedSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundRedHighlightedSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundRedDisabledSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundGreenSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundGreenHighlightedSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundGreenDisabledSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundBlueSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundBlueHighlightedSprite;
        [TabGroup("Sprites")] public Sprite ButtonBackgroundBlueDisabledSprite;

        /// <summary>
        /// This is the manager that created the popup; Dispose reports back to it so the next
        /// queued notice can appear.
        /// </summary>
        private Manager _manager;
        #endregion properties

        #region zenject 
        /// <summary>
        /// Binds the generic queueing manager to this popup's Signal and Factory; parent is the
        /// Transform that each created popup is attached to.
        /// </summary>
        public class Manager : PopupManager<Signal, NoticePopup, Factory>
        {
            [Inject]
            public Manager(SignalBus signalBus, Factory factory, Transform parent) : base(signalBus, factory, parent)
            {
            }
        }

        /// <summary>
        /// Zenject calls this when the factory creates the popup, and the signal is the factory
        /// argument, so the UI is filled as part of creation.
        /// </summary>
        [Inject]
        public void Construct(Manager manager, Signal signal)
        {
            _manager = manager;
            SetData(signal);
        }

        public class Factory : PlaceholderFactory<Signal, NoticePopup> { }

        /// <summary>
        /// Immutable description of one notice. Most constructors pass the texts through
        /// ApplyParams, so localization parameters are resolved when the signal is built, not when
        /// it is shown.
        /// </summary>
        public class Signal
        {
            public readonly string Message;
            public readonly string Headline;
            public readonly string Subline;
            public readonly bool IsError;
            public readonly NoticeButtonData ButtonRightData;
            public readonly NoticeButtonData ButtonLeftData;
            public readonly NoticeButtonData ButtonCenterData;
            public readonly UnityAction OnClose;
            public readonly GSError Error;
            public readonly bool NoDisposeClose;
            public readonly bool NoDisposeButtonLeft;
            public readonly bool NoDisposeButtonRight;
            public readonly bool NoDisposeButtonCenter;

            /// <summary>
            /// These are looked up on every access, so the default texts follow the language that
            /// is active when a signal is constructed.
            /// </summary>
            private string DefaultHeadlineText => ScriptLocalization.Notices.DefaultHeadlineText;
            private string DefaultSublineText => ScriptLocalization.Notices.DefaultSublineText;

            #region constructor
            /// <summary>
            /// Builds a single centre button with an empty click action and an empty close action.
            /// IsError is false because no error object is set.
            /// </summary>
            public Signal(string message, ButtonTextId btnLocaId = ButtonTextId.Ok)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                ButtonCenterData = new NoticeButtonData(delegate { }, btnLocaId, ButtonIconType.None);
                OnClose = delegate { };
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Same as the previous constructor, but the caller can mark the notice as an error,
            /// which lets a background tap close it as well.
            /// </summary>
            public Signal(string message, ButtonTextId btnLocaId, bool isError = false)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = isError;
                ButtonCenterData = new NoticeButtonData(delegate { }, btnLocaId, ButtonIconType.None);
                OnClose = delegate { };
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// The caller supplies the centre button and the close action. IsError is false, so a
            /// background tap does nothing.
            /// </summary>
            public Signal(string message, NoticeButtonData centerButtonData, UnityAction onCloseAction = null)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                ButtonCenterData = centerButtonData;
                OnClose = onCloseAction;
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// The NoDispose flags keep the popup open when close or the centre button is pressed,
            /// which leaves disposal to the supplied actions.
            /// </summary>
            public Signal(string message, NoticeButtonData centerButtonData, UnityAction onCloseAction, bool noDisposeClose = false, bool noDisposeButtonCenter = false)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                ButtonCenterData = centerButtonData;
                OnClose = onCloseAction;
                NoDisposeClose = noDisposeClose;
                NoDisposeButtonCenter = noDisposeButtonCenter;
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Uses a custom headline together with the default subline.
            /// </summary>
            public Signal(string headline, string message, NoticeButtonData centerButtonData, UnityAction onCloseAction)
            {
                Headline = ApplyParams(headline);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                ButtonCenterData = centerButtonData;
                OnClose = onCloseAction;
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Two-button layout: the centre data is null, so the centre PopupButton hides itself.
            /// </summary>
            public Signal(string message, NoticeButtonData leftButtonData, NoticeButtonData rightButtonData, UnityAction onCloseAction, bool noDisposeClose = false, bool noDisposeButtonLeft = false, bool noDisposeButtonRight = false)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                OnClose = onCloseAction;
                ButtonCenterData = null;
                ButtonRightData = rightButtonData;
                ButtonLeftData = leftButtonData;
                NoDisposeClose = noDisposeClose;
                NoDisposeButtonLeft = noDisposeButtonLeft;
                NoDisposeButtonRight = noDisposeButtonRight;
            }

            /// <summary>
            /// If applying parameters leaves a text null or whitespace, the raw argument is kept
            /// instead; for example, a subline of only spaces stays as passed.
            /// </summary>
            public Signal(string headline, string subline, string message, NoticeButtonData centerButtonData, UnityAction onCloseAction)
            {
                Headline = ApplyParams(headline);
                Subline = ApplyParams(subline);
                Message = ApplyParams(message);

                if (string.IsNullOrWhiteSpace(Headline))
                {
                    Headline = headline;
                }

                if (string.IsNullOrWhiteSpace(Subline))
                {
                    Subline = subline;
                }

                if (string.IsNullOrWhiteSpace(Message))
                {
                    Message = message;
                }

                Error = null;
                IsError = Error != null;
                ButtonCenterData = centerButtonData;
                OnClose = onCloseAction;
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Two-button variant with all three texts supplied; the NoDispose flags keep their
            /// default of false.
            /// </summary>
            public Signal(string headline, string subline, string message,
            NoticeButtonData leftButtonData, NoticeButtonData rightButtonData, UnityAction onCloseAction)
            {
                Headline = ApplyParams(headline);
                Subline = ApplyParams(subline);
                Message = ApplyParams(message);
                Error = null;
                IsError = Error != null;
                OnClose = onCloseAction;
                ButtonCenterData = null;
                ButtonRightData = rightButtonData;
                ButtonLeftData = leftButtonData;
            }

            /// <summary>
            /// error must be non-null because error.Code is read first. The message is looked up
            /// under "Errors/" plus the code, and when no translation exists the code itself is
            /// shown. IsError is true, so a background tap also closes the notice.
            /// </summary>
            public Signal(ButtonTextId btnLocaId, GSError error)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                if (LocalizationManager.TryGetTranslation("Errors/" + error.Code, out Message, true, 0, true, true) == false)
                {
                    Message = error.Code;
                }
                Error = error;
                IsError = Error != null;
                ButtonCenterData = new NoticeButtonData(delegate { }, btnLocaId, ButtonIconType.None);
                OnClose = delegate { };
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Purchase failures look up the enum name under "Errors/PurchaseFailureReason/" and
            /// fall back to the raw enum name. IsError stays false.
            /// </summary>
            public Signal(ButtonTextId btnLocaId, PurchaseFailureReason purchaseFailureReason)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);
                if (LocalizationManager.TryGetTranslation("Errors/PurchaseFailureReason/" + purchaseFailureReason.ToString(), out Message, true, 0, true, true) == false)
                {
                    Message = purchaseFailureReason.ToString();
                }
                Error = null;
                IsError = Error != null;
                ButtonCenterData = new NoticeButtonData(delegate { }, btnLocaId, ButtonIconType.None);
                OnClose = delegate { };
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Error notice with a caller-supplied centre button and close action; the message is
            /// looked up by error code as above.
            /// </summary>
            public Signal(NoticeButtonData centerButtonData, UnityAction onCloseAction, GSError error)
            {
                Headline = ApplyParams(DefaultHeadlineText);
                Subline = ApplyParams(DefaultSublineText);

                if (LocalizationManager.TryGetTranslation("Errors/" + error.Code, out Message, true, 0, true, true) == false)
                {
                    Message = error.Code;
                }

                Error = error;
                IsError = error != null;
                ButtonCenterData = centerButtonData;
                OnClose = onCloseAction;
                ButtonLeftData = null;
                ButtonRightData = null;
            }

            /// <summary>
            /// Two-button error notice; the default headline and subline are used as they are,
            /// without applying parameters.
            /// </summary>
            public Signal(NoticeButtonData leftButtonData, NoticeButtonData rightButtonData,
                UnityAction onCloseAction, GSError error)
            {
                Headline = DefaultHeadlineText;
                Subline = DefaultSublineText;
                if (LocalizationManager.TryGetTranslation("Errors/" + error.Code, out Message, true, 0, true, true) == false)
                {
                    Message = error.Code;
                }
                Error = error;
                IsError = error != null;
                OnClose = onCloseAction;
                ButtonCenterData = null;
                ButtonRightData = rightButtonData;
                ButtonLeftData = leftButtonData;
            }

            /// <summary>
            /// Resolves localization parameters inside the text through LocalizationManager and
            /// returns the result.
            /// </summary>
            private static string ApplyParams(string input)
            {
                LocalizationManager.ApplyLocalizationParams(ref input, true);
                return input;
            }

            #endregion constructor
        }
        #endregion zenject

        #region methods
        /// <summary>
        /// A null signal or a blank message disposes the popup at once, which also lets the manager
        /// move on to the next queued notice. Messages longer than 800 characters are cut to their
        /// first 800.
        /// </summary>
        private void SetData(Signal signal)
        {
            if (string.IsNullOrWhiteSpace(signal?.Message))
            {
                Dispose();
                return;
            }

            //error handling to avoid problems with very long error messages

            _mainTextLabel.text = signal.Message.Length <= 800 ? signal.Message : signal.Message.Substring(0, 800);
            _headlineLabel.text = signal.Headline ?? string.Empty;
            _sublineLabel.text = signal.Subline ?? string.Empty;
            // Each PopupButton rewires its own listeners, and a null data entry hides that button,
            // so the shape of the signal decides which of the three buttons show.
            _leftButton?.LoadButtonData(signal.ButtonLeftData, signal.NoDisposeButtonLeft);
            _centerButton?.LoadButtonData(signal.ButtonCenterData, signal.NoDisposeButtonCenter);
            _rightButton?.LoadButtonData(signal.ButtonRightData, signal.NoDisposeButtonRight);
            // Listeners are cleared first so the close button carries only this signal's actions.
            // OnClose is added before Dispose, so it runs first on a click.
            _closeButton?.onClick.RemoveAllListeners();
            _closeButton?.onClick.AddListener(signal.OnClose);

            if (signal.NoDisposeClose is false)
            {
                _closeButton?.onClick.AddListener(Dispose);
            }

            // The background closes the popup only for error notices; otherwise its listeners stay
            // cleared and a tap on it does nothing.
            _backgroundCloseButton?.onClick.RemoveAllListeners();

            if (signal.IsError)
            {
                _backgroundCloseButton?.onClick.AddListener(signal.OnClose);

                if (signal.NoDisposeClose is false)
                {
                    _backgroundCloseButton?.onClick.AddListener(Dispose);
                }
            }

            // Draws this popup above its siblings under the same parent.
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// The manager is told first, so the next queued notice is created while this one is still
        /// in the hierarchy.
        /// </summary>
        public void Dispose()
        {
            _manager.HandleDispose();
            Destroy(gameObject);
        }
        #endregion methods
    }
}
