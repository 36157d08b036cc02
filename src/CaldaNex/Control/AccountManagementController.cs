/*
 * Keeps the signed-in player's account state in step with the backend and fans results out as
 * signals and events. The constructor subscribes to balance, authentication and logout signals and
 * hooks two server script messages. Account data is requested through Initialize or
 * GetAccountDetails, and its response fills Account and, if none exists yet, the segment list.
 * Registration and anonymous account creation call the Gamesparks controller with callbacks that
 * update the persisted markers, change views and show popups. The markers are a PlayerPrefs key
 * and a keychain entry. Most failures end as toaster signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSG.iOSKeychain;
using CaldaNex.Data;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Player;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Servers;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    /// <summary>
    /// This class manages all the callbacks from the Gamesparks for any account creation, authentication and balance updates. Contains events for account stats to be sent back
    /// </summary>
    public class AccountManagementController : IAccountManagementController, IGSInitialize
    {
        private readonly GamesparksController                           _gamesparksController;
        private readonly ICredentialsController                         _credentialsController;
        private readonly ICoroutineController                           _coroutineController;
        private readonly IAuthenticationController                      _authenticationController;
        /// <summary>
        /// PlayerPrefs key whose presence marks the device as registered. IsRegistered checks only
        /// HasKey, so the stored int is never read here.
        /// </summary>
        private const    string                                         registered = "registered";
        public event EventHandler<SegmentInfo>                          OnSegmentInfoLoaded;
        public event EventHandler<CharacterOverview[]>                  OnCharactersUpdated;
        /// <summary>
        /// Filled by GetInstanceSegments or, when still null, from the player instances in the
        /// account data. The Segments property exposes its array.
        /// </summary>
        private      SegmentInfo                                        SegmentInformation;
        private readonly SignalBus _signalBus;

        public bool IsRegistered    => PlayerPrefs.HasKey(registered);
        /// <summary>
        /// Recomputed at the end of every authentication response and reset to false on logout.
        /// </summary>
        public bool UsingDeviceAuth { get; private set; }

        [Inject]
        public AccountManagementController(SignalBus signalBus, GamesparksController gamesparksController, ICredentialsController credentialsController, ICoroutineController coroutineController, IAuthenticationController authenticationController)
        {
            _authenticationController = authenticationController;
            _coroutineController      = coroutineController;
            _signalBus                = signalBus;
            // Subscribing in the constructor makes these handlers live as soon as the container
            // builds the controller, before Initialize runs.
            _signalBus.Subscribe<BalanceUpdatedSignal>(OnBalanceUpdated);
            _gamesparksController = gamesparksController;
            _credentialsController = credentialsController;
            _signalBus.Subscribe<GameSparks.Api.Responses.AuthenticationResponse>(OnAuthentication);
            _signalBus.Subscribe<PlayerLoggedOutSignal>(OnLogout);
            // The script message listeners are static events on the message types, attached once
            // per constructed instance.
            RegisterCompensationMessage();
            RegisterRegisteredMessage();
        }

        public void RegisterPlayer(string username, string aEmail, string aPassword)
        {
            // Credentials are stored before the request is sent. The error callback removes them
            // by email, so a failed registration leaves no entry for that address.
            _credentialsController.Add(aEmail, aPassword);
            _gamesparksController.PlayerRegisterAccount(RegisterPlayerCallback, x =>
                                                        {
                                                            OnRegisterError(x);
                                                            _credentialsController.Remove(aEmail);
                                                        }, aEmail, aPassword, true);
        }

        public void GetPlayersInstances()
        {
            // Both arguments name OnGetPlayersInstances. Overload resolution binds the
            // GetPlayerInstancesResponse version for success and the GSError version for failure.
            _gamesparksController.GetPlayerInstances(OnGetPlayersInstances, OnGetPlayersInstances);
        }

        /// <summary>
        /// Keychain key marking an account that has no user name yet. It is written as "1" and
        /// otherwise only tested for non-whitespace content.
        /// </summary>
        private const string AccountWithoutName = "AccountWithoutName";
        /// <summary>
        /// Guards against overlapping creation requests. The error callback clears it, and on
        /// success RunPauseAfterCreatingAccount clears it after two half-second waits.
        /// </summary>
        private bool isCreatingAccount;
        public PlayerAccount Account { get; private set; }
        public void CreateAccount(Action<GSError> onError)
        {            
            // A repeated call while a request is pending returns silently, and its onError is
            // never invoked.
            if (isCreatingAccount) return;
            isCreatingAccount = true;
            _gamesparksController.CreatePlayerAccount(OnCreateAccountReceived,
                                error =>
                                {
                                    onError?.Invoke(error);
                                    isCreatingAccount = false;
                                });
        }

        /// <summary>
        /// Grabs details about all the available servers to join and populates the callback into the SegmentInfo
        /// </summary>
        public void GetInstanceSegments()
        {
            _gamesparksController.GetInstances(OnGetInstanceSegments, OnGetInstanceSegmentsError);
        }

        /// <summary>
        /// Clears the local segmentinformation
        /// </summary>
        public void ClearInstanceSegments()
        {
            // Segments then returns null, and the next account data response rebuilds the list
            // from the player instances.
            SegmentInformation = null;
        }

        /// <summary>
        /// Sends a password reset email to the given address
        /// </summary>
        /// <param name="forgotPasswordEmail"></param>
        public void ResetPassword(string forgotPasswordEmail)
        {
            _gamesparksController.SendResetPassword(forgotPasswordEmail, OnResetPassword, null);
        }

        /// <summary>
        /// Grabs details about the account, such as all the characters instances and balances, resonse goes to OnGetAccountData
        /// </summary>
        public void GetAccountDetails()
        {
            // Both Initialize overloads route through here, and each of the two handlers clears
            // IsInitializing.
            _gamesparksController.GetAccountData(OnGetAccountData, OnGetAccountDataError);
        }

        /// <summary>
        /// Clears the account details for when the player signs out
        /// </summary>
        public void ClearAccountDetails()
        {
            Account = null;
        }

        private void OnBalanceUpdated(BalanceUpdatedSignal balanceUpdated)
        {
            // The balance is dropped when there is no account or no current instance.
            if (Account != null)
                if (Account.CurrentInstance != null)
                    Account.CurrentInstance.Balances = balanceUpdated.Balance;
        }

        private void OnAuthentication(GameSparks.Api.Responses.AuthenticationResponse obj)
        {
            // Stays null when deserialization throws, which skips all the flag handling below and
            // keeps the fallback deviceAuth.
            CustomAuthenticationResponse deserializedScriptData = null;

            try
            {
                // Any exception, including a null ScriptData dereference, is swallowed here.
                deserializedScriptData = JsonConvert.DeserializeObject<CustomAuthenticationResponse>(obj.ScriptData.JSON);
            }
            catch (Exception)
            {
            }

            // Fallback used only when script data is missing: device auth is assumed if a display
            // name came back or the keychain marker is present.
            var deviceAuth = !string.IsNullOrEmpty(obj.DisplayName) || !string.IsNullOrWhiteSpace(Keychain.GetValue(AccountWithoutName));

            if (deserializedScriptData != null)
            {
                // On a newly created account, the keychain marker follows UserNameSet and the
                // PlayerPrefs key follows IsRegistered.
                if (deserializedScriptData.PlayerFlags.AccountCreated)
                {
                    if (!deserializedScriptData.PlayerFlags.UserNameSet)
                    {
                        Keychain.SetValue(AccountWithoutName, "1");
                    }
                    else if (!string.IsNullOrWhiteSpace(Keychain.GetValue(AccountWithoutName)))
                    {
                        Keychain.DeleteValue(AccountWithoutName);
                    }

                    if (deserializedScriptData.PlayerFlags.IsRegistered)
                    {
                        PlayerPrefs.SetInt(registered, 1);
                        PlayerPrefs.Save();
                    }
                    else if (PlayerPrefs.HasKey(registered))
                    {
                        PlayerPrefs.DeleteKey(registered);
                        PlayerPrefs.Save();
                    }

                    // Overrides the fallback, so device auth here means exactly "not registered".
                    deviceAuth = !deserializedScriptData.PlayerFlags.IsRegistered;
                }
                else
                {
                    // For an existing account, the registered key can only be removed here, never
                    // added.
                    if (!deserializedScriptData.PlayerFlags.IsRegistered && PlayerPrefs.HasKey(registered))
                    {
                        PlayerPrefs.DeleteKey(registered);
                        PlayerPrefs.Save();
                    }

                    if (!deserializedScriptData.PlayerFlags.UserNameSet && !string.IsNullOrWhiteSpace(Keychain.GetValue(AccountWithoutName)))
                    {
                        Keychain.DeleteValue(AccountWithoutName);
                    }

                    // An existing account always yields false, whatever the display name or
                    // keychain state.
                    deviceAuth = false;
                }
            }

            UsingDeviceAuth = deviceAuth;
        }

        private void OnLogout(PlayerLoggedOutSignal obj)
        {
            // Resets the device-auth flag, keychain marker, segments, account and stored
            // credentials. The PlayerPrefs registered key is left untouched.
            UsingDeviceAuth = false;
            if (!string.IsNullOrWhiteSpace(Keychain.GetValue(AccountWithoutName)))
            {
                Keychain.DeleteValue(AccountWithoutName);
            }

            ClearInstanceSegments();
            ClearAccountDetails();
            _credentialsController.Clear();
        }

        private void OnGetAccountDataError(GSError error)
        {
            // Cleared first so a later Initialize call can retry after a failure.
            IsInitializing = false;
            if (error.Code == "invalid-player-account")
            {
                // Logs the marker, registration and device-auth state before forcing logout for
                // this error code. The toaster below fires for every error code.
                Debug.LogError($"{error.Code}: {AccountWithoutName}={Keychain.GetValue(AccountWithoutName)} - {nameof(IsRegistered)}={IsRegistered} - {nameof(UsingDeviceAuth)}={UsingDeviceAuth}  ");
                _authenticationController.Logout();
            }

            _signalBus.Fire(new Toaster.Signal(error));
        }


        private void OnGetAccountData(GetAccountDetailsResponse data)
        {
            IsInitializing = false;
            // Setting Account is what makes IsInitialized true.
            Account        = data.playerAccount;

            // Existing segment info keeps its MetaData and has its Segments replaced only when the
            // response includes instanceSegments. Otherwise each player instance contributes its
            // InstanceInfo. For example, an account with two instances yields two ServerInfo
            // entries and null MetaData.
            if (SegmentInformation != null)
            {
                if (data.instanceSegments != null)
                    SegmentInformation.Segments = data.instanceSegments.ToArray();
            }
            else
                SegmentInformation = new SegmentInfo
                                     {
                                         Segments = data.playerAccount.PlayerInstances.Select(x => x.Value.InstanceInfo).ToArray()
                                     };
        }

        private void OnRegisterError(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        private void OnResetPassword(ResetPasswordResponse obj)
        {
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Notices.email_sent, false));
        }

        private void OnGetPlayersInstances(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        private void OnGetPlayersInstances(GetPlayerInstancesResponse instances)
        {
            // Entries are set by instance key, replacing or adding. Account must already be
            // loaded, since it is dereferenced without a check.
            foreach (var  x in instances.playerInstances)
                Account.PlayerInstances.Set(x.Instance, x);

            // Listeners receive every instance held by the account, not only the ones in this
            // response.
            OnCharactersUpdated?.Invoke(this, Account.PlayerInstances.Values.ToArray());
        }

        private void RegisterPlayerCallback(RegisterPlayerResponse response)
        {
            // Fetches fresh account details, switches to the load view, shows the success popup,
            // then persists the registered key.
            GetAccountDetails();
            _signalBus.Fire(new ChangeViewSignal(States.AccountLoadData));
            _signalBus.Fire(new NoticePopup.Signal(ScriptLocalization.Notices.registerAccountSuccess, ButtonTextId.Ok));
            PlayerPrefs.SetInt(registered, 1);
            PlayerPrefs.Save();
        }

        private void OnCreateAccountReceived(CreateAccountResponse logEventResponse)
        {
            // A new account starts without a user name. The code sets the marker, fires the
            // tutorial signal, removes the registered key, then starts the delayed view change.
            Keychain.SetValue(AccountWithoutName, "1");
            _signalBus.Fire<TutorialAccountCreationStartTutorial>();
            PlayerPrefs.DeleteKey(registered);
            PlayerPrefs.Save();
            _coroutineController.RunCoroutine(RunPauseAfterCreatingAccount());
        }

        private IEnumerator<float> RunPauseAfterCreatingAccount()
        {
            // The view switches after half a second, and the creation guard stays raised for
            // another half second after that.
            yield return MovementEffects.Timing.WaitForSeconds(0.5f);
            _signalBus.Fire(new ChangeViewSignal(States.AccountLoadData));
            yield return MovementEffects.Timing.WaitForSeconds(0.5f);
            isCreatingAccount = false;
        }

        private void OnGetInstanceSegmentsError(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        private void OnGetInstanceSegments(GetInstanceSegmentsResponse obj)
        {
            // Replaces any earlier segment info, including a list built from account data, and
            // then notifies listeners.
            SegmentInformation = new SegmentInfo
                                 {
                                     MetaData = obj.MetaData,
                                     Segments = obj.Segments
                                 };
            OnSegmentInfoLoaded?.Invoke(this, SegmentInformation);
        }

        public void Initialize()
        {
            // Behaves like Initialize(false): it does nothing if the account is loaded or a
            // request is in flight.
            if (IsInitialized || IsInitializing) return;
            IsInitializing = true;
            GetAccountDetails();
        }

        public int    Priority => Int32.MinValue;
        /// <summary>
        /// ClearAccountDetails, called on logout, makes the controller initializable again.
        /// </summary>
        public bool   IsInitialized   => Account != null;
        public bool   IsInitializing { get; private set; }
        public bool   IsBlocking => true;
        public void Initialize(bool force)
        {
            // force skips only the loaded check. A forced call while a request is pending still
            // returns without doing anything.
            if (!force)
            {
                if (IsInitialized)
                {
                    return;
                }
            }
            if (IsInitializing) return;
            IsInitializing = true;
            GetAccountDetails();
        }

        /// <summary>
        /// Null until segment info has been loaded, and again after ClearInstanceSegments.
        /// </summary>
        public ServerInfo[] Segments => SegmentInformation?.Segments;

        public void RegisterCompensationMessage()
        {
            GameSparks.Api.Messages.ScriptMessage_COMPENSATION_WARNING_MESSAGE.Listener += Listener;
        }

        private void RegisterRegisteredMessage()
        {
            GameSparks.Api.Messages.ScriptMessage_playerRegistered.Listener += OnRegisterMessageReceived;
        }

        private void OnRegisterMessageReceived(GameSparks.Api.Messages.ScriptMessage_playerRegistered obj)
        {
            // Assumes Account and its PlayerDocument are loaded when the message arrives, and
            // marks the email status "verified".
            Account.PlayerDocument.PlayerEmail.Status = "verified";
        }

        private void Listener(GameSparks.Api.Messages.ScriptMessage_COMPENSATION_WARNING_MESSAGE data)
        {
            // Title, subtitle and summary are localization terms translated before display. Both
            // the OK button and the extra action passed after it switch the view to GeneralTasks.
            var messagePacket = new NoticePopup.Signal(LocalizationManager.GetTermTranslation(data.Title),LocalizationManager.GetTermTranslation(data.SubTitle), LocalizationManager.GetTermTranslation (data.Summary), new NoticeButtonData(() =>
                                                                                                                                                                                                 {
                                                                                                                                                                                                     _signalBus.Fire(new ChangeViewSignal(States.GeneralTasks));
                                                                                                                                                                                                 }, ButtonTextId.Ok, ButtonIconType.Tick), () =>
                                                                                                                                                                                                                                          {
                                                                                                                                                                                                                                              _signalBus.Fire(new ChangeViewSignal(States.GeneralTasks));
                                                                                                                                                                                                                                          });
            _signalBus.Fire(messagePacket);
        }
    }
}
