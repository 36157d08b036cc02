/*
 * Drives the character screen: it builds server cards and character cards from controller events,
 * remembers which server and which character the user picked, and passes create, delete, switch
 * and account actions on to the controllers. OnLoad subscribes to signal bus signals and
 * controller events, then asks the account controller for segments and player instances. The
 * results come back through OnSegmentInfoLoaded and OnCharactersUpdated, and OnDispose removes the
 * same subscriptions. A character card click arrives as Character_Card.Signal and sets
 * _currentCharacterOverview, which ConfirmDelete and ConfirmSwitch read later, so those two depend
 * on a card having been selected first.
 */
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Servers;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.GamesparksUIUpdates.Player;
using CaldaNex.UI.Popup;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Character
{
    using UI = UnityEngine.UI;
    using TMP = TMPro;

    public class CharacterView : BaseView
    {
        private ISettingsController _settingsController;
        private ICharacterController _characterController;
        private IAccountManagementController _accountManagementController;
        private IAssetController _assetController;
        private SignalBus _signalBus;
        private Register.Factory _registerFactory;
        private ServerCard.Factory _serverCardFactory;
        private Character_Card.Factory _charCardFactory;
        /// <summary>
        /// The character from the last Character_Card.Signal. ConfirmDelete and ConfirmSwitch look
        /// its instance key up by comparing it with == against the values of PlayerInstances.
        /// </summary>
        private CharacterOverview _currentCharacterOverview;

        public RectTransform _activeCharacterCardCreate;
        public RectTransform _serverContent;

        [TabGroup("Switch Popup"), SerializeField] public RectTransform _switchTransform;
        [TabGroup("Switch Popup"), SerializeField] public RectTransform _activeCharacterCardSwitch;
        [TabGroup("Switch Popup"), SerializeField] public RectTransform _characterSelectContent;

        [TabGroup("Delete Popup"), SerializeField] public RectTransform _activeCharacterCardDelete;
        [TabGroup("Delete Popup"), SerializeField] public RectTransform _characterDeleteContent;
        [TabGroup("Delete Popup"), SerializeField] private RectTransform _deletePopup;
        [TabGroup("Delete Popup"), SerializeField] private UI.Image _deletePopupRank;
        [TabGroup("Delete Popup"), SerializeField] private TMP.TextMeshProUGUI _deletePopupRankLabel;
        [TabGroup("Delete Popup"), SerializeField] private TMP.TextMeshProUGUI _deletePopupName;
        [TabGroup("Delete Popup"), SerializeField] private TMP.TextMeshProUGUI _deletePopupTeam;

        [TabGroup("Credentials"), SerializeField] private TMP.TMP_InputField _characterName;
        [TabGroup("Credentials"), SerializeField] private RectTransform _addAccount;
        [TabGroup("Credentials"), SerializeField] private TMP.TMP_Dropdown _otherAccounts;
        [TabGroup("Credentials"), SerializeField] private TMP.TMP_InputField _addUser;
        [TabGroup("Credentials"), SerializeField] private TMP.TMP_InputField _addPass;

        /// <summary>
        /// Set only by OnServerCardSelected. Until a server card is chosen it stays null, and
        /// CreateCharacter then passes a null instance id.
        /// </summary>
        private ServerInfo _selectedServer;

        /// <summary>The saved accounts are listed by email, the name they sign in with.</summary>
        private string CurrentAccount => _accountManagementController.Account?.PlayerDocument?.PlayerEmail?.Email;

        [Inject]
        public void Construct(
            ICharacterController characterController,
            IAccountManagementController accountManagementController,
            Register.Factory registerFactory,
            ISettingsController settingsController,
            ServerCard.Factory serverCardFactory,
            Character_Card.Factory charCardFactory,
            IAssetController assetController,
            SignalBus signalBus)
        {
            _signalBus = signalBus;
            _assetController = assetController;
            _charCardFactory = charCardFactory;
            _serverCardFactory = serverCardFactory;
            _settingsController = settingsController;
            _registerFactory = registerFactory;
            _characterController = characterController;
            _accountManagementController = accountManagementController;
        }
        /// <summary>
        /// Handlers are subscribed before GetInstanceSegments and GetPlayersInstances run, so
        /// results raised by those calls reach the handlers that build the server and character
        /// lists.
        /// </summary>
        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);

            if (_otherAccounts)
            {
                // Selects the entry whose text equals the signed-in account's email. FindIndex
                // gives -1 when nothing matches.
                _otherAccounts.value = _otherAccounts.options.FindIndex(a => a.text == CurrentAccount);
                // The listener is added after the initial value is set, so selecting the current
                // account here does not call OnChangeAccount.
                _otherAccounts.onValueChanged.AddListener(OnChangeAccount);
            }

            _signalBus.Subscribe<Character_Card.Signal>(OnCardSelected);
            _signalBus.Subscribe<ServerInfoPopup.Signal>(OnServerCardSelected);
            _accountManagementController.OnSegmentInfoLoaded += _accountManagementController_OnSegmentInfoChanged;
            _characterController.OnSegmentSwitched += _accountManagementController_OnSegmentSwitched;
            _accountManagementController.OnCharactersUpdated += AccountManagementControllerOnOnCharactersUpdated;
            _accountManagementController.GetInstanceSegments();
            _accountManagementController.GetPlayersInstances();

            // The switch popup opens only when the first parameter is the string "Switch". Null or
            // empty parameters, or a first parameter that is not a string (the as cast gives
            // null), leave it closed.
            var param = parameters != null && parameters.Length > 0 && parameters[0] as string == "Switch";
            if (param)
                ShowSwitchCharacter();
        }

        /// <summary>
        /// When Delete and Select are both set, only the delete branch runs. Delete fills the
        /// delete popup from the chosen character. Select asks for confirmation, and the Yes button
        /// calls ConfirmSwitch.
        /// </summary>
        private void OnCardSelected(Character_Card.Signal payload)
        {
            var overview = payload.CharacterOverview;
            var activation = payload.Activation;
            _currentCharacterOverview = overview;
            if (activation.Delete)
            {
                _deletePopup.gameObject.SetActive(true);
                _deletePopupName.text = _currentCharacterOverview.DisplayName;
                _deletePopupRank.overrideSprite = _assetController.GetRank(_currentCharacterOverview.Rank);
                _deletePopupRankLabel.text = _currentCharacterOverview.Rank.ToString();
                _deletePopupTeam.text = _currentCharacterOverview.Team?.Tag;
            }
            else if (activation.Select)
            {
                // Reverse lookup of the instance key that holds this character. When nothing
                // matches, FirstOrDefault returns a default pair, so segmentName is null.
                var segmentName = _accountManagementController.Account.PlayerInstances.FirstOrDefault(x => x.Value == _currentCharacterOverview).Key;

                var signal = new NoticePopup.Signal(
                    (I2.Loc.ScriptLocalization.Notices.characterSwapConfirm).BindLocalizedValues("NAME", _currentCharacterOverview.DisplayName).BindLocalizedValues("SEGMENT", segmentName),
                    Data.UI.NoticeButtonData.Factory.NegativeWithCrossSetup(ButtonTextId.No, delegate { }),
                    Data.UI.NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Yes, ConfirmSwitch),
                    delegate { },
                    false, false, false);

                _signalBus.Fire(signal);
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _signalBus.Unsubscribe<Character_Card.Signal>(OnCardSelected);
            _signalBus.Unsubscribe<ServerInfoPopup.Signal>(OnServerCardSelected);
            _accountManagementController.OnSegmentInfoLoaded -= _accountManagementController_OnSegmentInfoChanged;
            _accountManagementController.OnCharactersUpdated -= AccountManagementControllerOnOnCharactersUpdated;
            _characterController.OnSegmentSwitched -= _accountManagementController_OnSegmentSwitched;
            _accountManagementController.ClearInstanceSegments();
        }
        
        /// <summary>
        /// Rebuilds all four card containers from scratch. Each character gets a selectable card
        /// and a deletable card. The active character also gets two cards with every activation
        /// flag false for the switch and delete headers. Example: three characters, one active,
        /// give 3×2 + 2 = 8 cards.
        /// </summary>
        private void AccountManagementControllerOnOnCharactersUpdated(object sender, CharacterOverview[] characterOverviews)
        {
            _characterSelectContent.DestroyChildren();
            _characterDeleteContent.DestroyChildren();
            _activeCharacterCardDelete.DestroyChildren();
            _activeCharacterCardSwitch.DestroyChildren();
            foreach (var overview in characterOverviews)
            {
                // Segments may be null, or may hold no entry for this instance. The card is then
                // created with a null segmentInfo.
                var segmentInfo = _accountManagementController.Segments?.FirstOrDefault(x => x.InstanceId.Equals(overview.Instance));
                // Compares against the account's ActiveInstance, so exactly the cards for the
                // instance currently in use go to the header containers.
                if (overview.Instance == _accountManagementController.Account.PlayerDocument.ActiveInstance)
                {
                    _charCardFactory.Create(overview, segmentInfo, _activeCharacterCardSwitch).SetType(new Character_Card.Activation(false, false, false));
                    _charCardFactory.Create(overview, segmentInfo, _activeCharacterCardDelete).SetType(new Character_Card.Activation(false, false, false));
                }

                _charCardFactory.Create(overview, segmentInfo, _characterSelectContent).SetType(Character_Card.Activation.Selection);
                _charCardFactory.Create(overview, segmentInfo, _characterDeleteContent).SetType(Character_Card.Activation.Deletion);
            }
        }

        /// <summary>
        /// After a switch the view does not refresh in place. It changes state to AccountLoadData
        /// so the account data is loaded again.
        /// </summary>
        private void _accountManagementController_OnSegmentSwitched(object sender, string e)
        {
            _signalBus.Fire(new ChangeViewSignal(States.AccountLoadData, null, false));
        }

        private void _accountManagementController_OnSegmentInfoChanged(object sender, SegmentInfo e)
        {
            // Old server cards are destroyed first, so repeated segment loads do not stack
            // duplicates.
            _serverContent.DestroyChildren();
            foreach (var segment in e.Segments)
            {
                _serverCardFactory.Create(segment, _serverContent);
            }
        }

        /// <summary>
        /// The last dropdown option acts as an "add account" entry rather than an account. Example:
        /// with options [a, b, add], index 2 opens the add-account panel and moves the selection
        /// back to the signed-in account's entry.
        /// </summary>
        private void OnChangeAccount(int index)
        {
            if (index == _otherAccounts.options.Count - 1)
            {
                _addAccount.gameObject.SetActive(true);
                _otherAccounts.value = _otherAccounts.options.FindIndex(a => a.text == CurrentAccount);
                return;
            }

            // Any other index passes the option text, the account's email, to ChangeAccount.
            var data = _otherAccounts.options[index];
            _settingsController.ChangeAccount(data.text);
        }

        public void AddUser()
        {
            // The username and password fields are passed as typed, including empty strings.
            _settingsController.AddAccount(_addUser.text, _addPass.text);
        }

        public void RegisterUser()
        {
            _registerFactory.Create();
        }

        public void CreateCharacter()
        {
            // Uses the server last signalled by ServerInfoPopup.Signal. Without one, the instance
            // id argument is null.
            _characterController.CreateCharacter(_characterName.text, _selectedServer?.InstanceId);
        }

        private void OnServerCardSelected(ServerInfoPopup.Signal obj)
        {
            _selectedServer = obj.ServerInfo;
        }

        public void DeleteCharacter(string name, string instance)
        {
            _characterController.DeleteCharacter(name, instance);
        }

        public void ShowSwitchCharacter()
        {
            _switchTransform.gameObject.SetActive(true);
        }

        public void SwitchCharacter(string instance)
        {
            _characterController.SwitchCharacter(instance);
        }

        public void ConfirmDelete()
        {
            // Looks up the instance key of the character chosen in OnCardSelected, then deletes by
            // display name and that key. A character that is no longer among the account's
            // instances yields a null key.
            var segmentInfo = _accountManagementController.Account.PlayerInstances.FirstOrDefault(x => x.Value == _currentCharacterOverview).Key;
            _characterController.DeleteCharacter(_currentCharacterOverview.DisplayName, segmentInfo);
        }
        /// <summary>
        /// Called by the Yes button of the confirmation fired in OnCardSelected. It switches to the
        /// instance whose value is the selected character.
        /// </summary>
        public void ConfirmSwitch()
        {
            var segmentInfo = _accountManagementController.Account.PlayerInstances.FirstOrDefault(x => x.Value == _currentCharacterOverview).Key;
            _characterController.SwitchCharacter(segmentInfo);
        }

        public void Logout()
        {
            string message = ScriptLocalization.Notices.LogoutConfirm;
            // Applies localization parameters to the notice text before it is shown.
            LocalizationManager.ApplyLocalizationParams(ref message, true);
            // Only a Yes button is given. Confirming calls the settings controller's Logout.
            var signal = new NoticePopup.Signal(
                message,
                NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Yes, _settingsController.Logout),
                delegate { }
            );
            _signalBus.Fire(signal);
        }

        public void OpenHelpExternal()
        {
            // Opens the help FAQ address in the platform's browser.
            Application.OpenURL(ZendeskSettings.FaqUrl);
        }
    }
}
