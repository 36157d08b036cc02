/*
 * Reports app and gameplay events to Unity Analytics and Firebase Analytics, and sets up AppsFlyer
 * at construction. The constructor subscribes to SignalBus signals and the loot event, so most
 * reports arrive as signals; button clicks, store clicks, purchases and pause changes come in
 * through direct calls. Each Unity custom event is written into a reused dictionary for its event
 * type, stamped with default payload data, and then sent. Firebase copies go out only after the
 * asynchronous dependency check sets _isFirebaseReady, and user properties are refreshed before
 * each one. _lastState, _viewStartDateTime and _lastButtonClicked are shared by the view-change,
 * pause and player-left reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using CaldaNex.Data.Common;
using CaldaNex.Data.Signals;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Shop;
using CaldaNex.Interfaces;
using CaldaNex.ScriptableObjects;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Zenject;
using Firebase;

namespace CaldaNex.Control
{
    public class AnalyticsController : IAnalyticsController
    {
        /// <summary>
        /// Each event and parameter name below is used both as a Unity custom event key and as a
        /// Firebase event or parameter name, so renaming one changes it in both backends.
        /// </summary>
        private const string ButtonClickKey = "ButtonClick";
        private const string ButtonClick_ViewKey = "View";
        private const string ButtonClick_IdKey = "Id";

        private const string ViewChangedKey = "ViewChanged";
        private const string ViewChanged_FromViewKey = "FromView";
        private const string ViewChanged_ToViewKey = "ToView";
        private const string ViewChanged_ViewDurationKey = "ViewDuration";

        private const string PlayerLeftKey = "PlayerLeft";
        private const string PlayerLeft_LastViewKey = "LastView";
        private const string PlayerLeft_LastButtonClickedKey = "LastButtonClicked";

        private const string BalanceChangedKey = "BalanceChanged";
        private const string BalanceChanged_ReasonKey = "Reason";
        private const string BalanceChanged_SoftKey = "Soft";
        private const string BalanceChanged_PremiumKey = "Premium";
        private const string BalanceChanged_DeltaSoftKey = "DeltaSoft";
        private const string BalanceChanged_DeltaPremiumKey = "DeltaPremium";

        private const string SourceOpenedKey = "SourceOpened";
        private const string SourceOpened_ItemsKey = "Items";

        private const string GSErrorKey = "GSError";
        private const string GSError_CodeKey = "Code";
        private const string GSError_MessageKey = "Message";

        private const string GSTimingKey = "GSTiming";
        private const string GSTiming_BattleResponseKey = "BattleResponse";

        // Unity Analytics Default Payload Data
        private const string DefaultPayload_TimestampKey = "Timestamp";
        private const string DefaultPayload_IsRegisteredKey = "IsRegistered";
        private const string DefaultPayload_PlayerIdKey = "PlayerId";
        private const string DefaultPayload_CharacterNameKey = "CharacterName";
        /// <summary>
        /// Platform, AppBundleId, AppVersion, Backend and BackendStage are set only as Firebase
        /// user properties. Timestamp goes only into the Unity payloads, and IsRegistered, PlayerId
        /// and CharacterName go to both.
        /// </summary>
        private const string DefaultPayload_Platform = "Platform";
        private const string DefaultPayload_AppBundleId = "AppBundleId";
        private const string DefaultPayload_AppVersion = "AppVersion";
        private const string DefaultPayload_Backend = "Backend";
        private const string DefaultPayload_BackendStage = "BackendStage";

        private readonly SignalBus _signalBus;
        private readonly ICharacterController _characterController;
        private readonly IAccountManagementController _accountManagementController;
        private readonly RuntimeKeysCollectionScriptableObject _runtimeKeysCollection;

        /// <summary>
        /// Name of the last view reported by ReportViewChanged. It is null before the first report,
        /// so the first ViewChanged carries a null FromView, and it becomes "Unfocus" while the app
        /// is paused.
        /// </summary>
        private string _lastState;
        /// <summary>
        /// Set on each view change and on resume. ReportViewChanged subtracts it from the current
        /// time to get how long the view being left was shown.
        /// </summary>
        private DateTime _viewStartDateTime;
        /// <summary>
        /// Holds the button id with its context prefix. It is reported with PlayerLeft.
        /// </summary>
        private string _lastButtonClicked;

        /// <summary>
        /// These payload dictionaries are reused and changed in place on every send. The default
        /// payload keys are added on the first send and then stay, so a PlayerId or CharacterName
        /// written once is still present in later events even when the current call doesn't
        /// overwrite it.
        /// </summary>
        private readonly Dictionary<string, object> _buttonClickData = new Dictionary<string, object>
        {
            { ButtonClick_ViewKey, null },
            { ButtonClick_IdKey, null }
        };

        private readonly Dictionary<string, object> _viewChangedData = new Dictionary<string, object>
        {
            { ViewChanged_FromViewKey, null },
            { ViewChanged_ToViewKey, null },
            { ViewChanged_ViewDurationKey, null }
        };

        private readonly Dictionary<string, object> _playerLeftData = new Dictionary<string, object>
        {
            { PlayerLeft_LastViewKey, null },
            { PlayerLeft_LastButtonClickedKey, null }
        };

        private readonly Dictionary<string, object> _balanceChangedData = new Dictionary<string, object>
        {
            { BalanceChanged_ReasonKey, null },
            { BalanceChanged_SoftKey, null },
            { BalanceChanged_PremiumKey, null },
            { BalanceChanged_DeltaSoftKey, null },
            { BalanceChanged_DeltaPremiumKey, null }
        };

        private readonly Dictionary<string, object> _sourceOpenedData = new Dictionary<string, object>
        {
            { SourceOpened_ItemsKey, null }
        };

        /// <summary>
        /// SetUserPropertiesForFirebaseAnalytics reads this on every Firebase event to build
        /// AppVersion. A VersionInformation asset therefore has to be present under that Resources
        /// name.
        /// </summary>
        private readonly VersionInformation _vInfo;

        private Firebase.FirebaseApp _firebaseApp;
        /// <summary>
        /// Set from the dependency-check continuation. Until then every Firebase branch is skipped,
        /// so earlier events reach Unity Analytics only.
        /// </summary>
        private bool _isFirebaseReady;

        /// <summary>
        /// Subscribes to the signals and the loot event, loads version data, starts AppsFlyer,
        /// sends GameStart, and only then begins the Firebase check. The source controller is used
        /// only to attach the loot handler and is not kept.
        /// </summary>
        [Inject]
        public AnalyticsController(
            SignalBus signalBus, 
            ISourceController sourceController, 
            ICharacterController characterController, 
            IAccountManagementController accountManagementController, 
            RuntimeKeysCollectionScriptableObject runtimeKeysCollection)
        {
            _signalBus = signalBus;
            _characterController = characterController;
            _accountManagementController = accountManagementController;
            _runtimeKeysCollection = runtimeKeysCollection;

            _signalBus.Subscribe<ViewChangedSignal>(OnViewChanged);
            _signalBus.Subscribe<CharacterLeveledUpSignal>(OnCharacterLeveledUpSignalReceived);
            _signalBus.Subscribe<BalanceTransactionSignal>(OnBalanceTransactionSignalReceived);
            _signalBus.Subscribe<ReportAnalyticsGSErrorSignal>(OnReportAnalyticsGSErrorSignalReceived);
            _signalBus.Subscribe<ReportAnalyticsGSTimingSignal>(OnReportAnalyticsGSTimingSignalReceived);

            sourceController.OnLootReceived += SourceController_OnLootReceived;

            _vInfo = Resources.Load("VersionInformation") as VersionInformation;

            InitializeAppsFlyer();

            AnalyticsEvent.GameStart();

            // The continuation runs when the check finishes. Only an Available status turns
            // Firebase reporting on; any other status logs a warning and leaves it off for the
            // rest of the session.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    _firebaseApp = Firebase.FirebaseApp.DefaultInstance;
                    _isFirebaseReady = true;
                }
                else
                {
                    UnityEngine.Debug.LogWarning(string.Format(
                        "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }

        /// <summary>
        /// Store products map to StoreType.Premium and all others to StoreType.Soft, with the
        /// product id as the item id.
        /// </summary>
        public void ReportStoreItemClick(CaldaNex.Data.Shop.Product product) 
            => AnalyticsEvent.StoreItemClick(product.IsStoreProduct ? StoreType.Premium : StoreType.Soft, product.ProductId);

        /// <summary>
        /// Sends two Unity events for one purchase. The first is the standard IAP event with the
        /// platform name and the price cast to float, and the second is a transaction with the
        /// decimal price and the ISO currency code.
        /// </summary>
        public void ReportIAPTransaction(UnityEngine.Purchasing.Product product)
        {
            AnalyticsEvent.IAPTransaction(
                Application.platform.ToString(),
                (float)product.metadata.localizedPrice,
                product.definition.id);

            Analytics.Transaction(
                product.definition.id,
                product.metadata.localizedPrice,
                product.metadata.isoCurrencyCode);
        }

        /// <summary>
        /// Goes to Firebase only. Errors reported before Firebase is ready are dropped.
        /// </summary>
        public void ReportGSError(string code, string message)
        {
            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();

                var parameters = new List<Parameter>();
                parameters.Add(new Parameter(GSError_CodeKey, code));
                parameters.Add(new Parameter(GSError_MessageKey, message));

                Firebase.Analytics.FirebaseAnalytics.LogEvent(GSErrorKey, parameters.ToArray());
            }
        }

        public void ReportGSTiming(string requestName, double durationMilliseconds)
        {
            if (_isFirebaseReady)
            {
                // Only this request's timing is logged, under the BattleResponse parameter;
                // timings for every other request name are ignored.
                if (requestName == "CONFIRM_BATTLE_START")
                {
                    SetUserPropertiesForFirebaseAnalytics();

                    var parameters = new List<Parameter>();
                    parameters.Add(new Parameter(GSTiming_BattleResponseKey, durationMilliseconds));

                    Firebase.Analytics.FirebaseAnalytics.LogEvent(GSTimingKey, parameters.ToArray());
                }
            }
        }

        /// <summary>
        /// Sends Unity GameOver, then a PlayerLeft event with the last view and the last button.
        /// </summary>
        public void Dispose()
        {
            AnalyticsEvent.GameOver();
            ReportPlayerLeft();
        }

        /// <summary>
        /// On pause, PlayerLeft goes first so LastView still names the real view; ReportViewChanged
        /// then overwrites _lastState with "Unfocus". On resume only the timer restarts, so the
        /// next real view change reports FromView "Unfocus" with a duration counted from the
        /// resume. A second pause without a view change still sends PlayerLeft (now with LastView
        /// "Unfocus"), but the repeated "Unfocus" view change is skipped.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                ReportPlayerLeft();
                ReportViewChanged("Unfocus");
            }
            else
            {
                StartTrackingViewDuration();
            }
        }

        /// <summary>
        /// Any exception here is logged and swallowed, so a failed AppsFlyer setup doesn't stop
        /// construction. The app id is the application's bundle identifier.
        /// </summary>
        private void InitializeAppsFlyer()
        {
            try
            {
                string apiKey = _runtimeKeysCollection.AppsflyerKey;
                AppsFlyer.setAppsFlyerKey(apiKey);
                AppsFlyer.setIsDebug(true);
                AppsFlyer.setAppID(Application.identifier);
                AppsFlyer.init(apiKey, "AppsFlyerTrackerCallbacks");
            }
            catch (Exception e) { UnityEngine.Debug.LogError(e.ToString());}
        }

        /// <summary>
        /// ReportViewChanged must run before StartTrackingViewDuration, because the duration it
        /// sends uses the start time of the view being left. Swapping the two calls would report a
        /// duration near zero.
        /// </summary>
        private void OnViewChanged(ViewChangedSignal viewParameters)
        {
            ReportScreenVisit(viewParameters.State);

            // Entering the Shop view counts as opening both store types, so two StoreOpened events
            // are sent.
            if (viewParameters.State == States.Shop)
            {
                AnalyticsEvent.StoreOpened(StoreType.Soft);
                AnalyticsEvent.StoreOpened(StoreType.Premium);
            }

            ReportViewChanged(viewParameters.State.ToString());
            StartTrackingViewDuration();
        }

        private void StartTrackingViewDuration()
        {
            _viewStartDateTime = DateTime.UtcNow;
        }

        private void OnCharacterLeveledUpSignalReceived(CharacterLeveledUpSignal signal)
        {
            AnalyticsEvent.LevelUp(signal.NewLevel);
        }

        private void OnBalanceTransactionSignalReceived(BalanceTransactionSignal signal)
        {
            // A missing AfterBalance or DeltaBalance gives null amounts. Unity receives those
            // nulls, and the Firebase event omits them.
            ReportBalanceChanged(
                                 signal.Reason,
                                 signal.AfterBalance?.Credits,
                                 signal.AfterBalance?.Sparks,
                                 signal.DeltaBalance?.Credits,
                                 signal.DeltaBalance?.Sparks);
        }

        private void OnReportAnalyticsGSErrorSignalReceived(ReportAnalyticsGSErrorSignal signal)
        {
            ReportGSError(signal.Code, signal.Message);
        }

        private void OnReportAnalyticsGSTimingSignalReceived(ReportAnalyticsGSTimingSignal signal)
        {
            ReportGSTiming(signal.RequestName, signal.DurationMilliseconds);
        }

        private void SourceController_OnLootReceived(object sender, Reward[] rewards)
        {
            string items = string.Empty;
            if (rewards != null)
            {
                // Only item rewards are listed (a source may also drop currency). Each
                // entry becomes "Id_Level_Id, " with a trailing separator, e.g. 5 at level 2 gives
                // "5_2_5, ". Null rewards give an empty string.
                items = rewards.OfType<ItemReward>().Aggregate(items, 
                    (current, lootItem) => current + $"{((ItemReward) lootItem).Id}_{((ItemReward) lootItem).Level}_{((ItemReward) lootItem).Id}, ");
            }
            // SourceOpened is sent even when no ItemReward is present, with Items set to an empty
            // string.
            ReportSourceOpened(items);
        }

        private void ReportScreenVisit(States state)
        {
            AnalyticsEvent.ScreenVisit(state.ToString());
        }

        /// <summary>
        /// The id is prefixed with the context and an underscore. For example, id "Buy" with
        /// context "Shop" gives "Shop_Buy", and a null context leaves "Buy". The value is stored
        /// before sending so that a later PlayerLeft reports it.
        /// </summary>
        public void ReportButtonClick(string id, States view, string context = null)
        {
            var buttonId = context == null ? id : context + "_" + id;
            _lastButtonClicked = buttonId;

            SetDefaultPayloadDataForUnityAnalytics(_buttonClickData);

            _buttonClickData[ButtonClick_ViewKey] = view.ToString();
            _buttonClickData[ButtonClick_IdKey] = buttonId;

            Analytics.CustomEvent(ButtonClickKey, _buttonClickData);

            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();

                var parameters = new List<Parameter>();
                parameters.Add(new Parameter(ButtonClick_ViewKey, view.ToString()));
                parameters.Add(new Parameter(ButtonClick_IdKey, buttonId));

                Firebase.Analytics.FirebaseAnalytics.LogEvent(ButtonClickKey, parameters.ToArray());
            }
        }

        private void ReportViewChanged(string state)
        {
            // A repeated report of the same view name sends nothing and leaves _lastState and the
            // timer's use unchanged; for example, pausing twice sends only one "Unfocus" change.
            if (_lastState == state)
            {
                return;
            }

            // The duration is measured in seconds as a double. For example, a view started at
            // 12:00:00.0 and left at 12:00:42.5 gives 42.5.
            var viewDuration = (DateTime.UtcNow - _viewStartDateTime).TotalSeconds;

            SetDefaultPayloadDataForUnityAnalytics(_viewChangedData);
            _viewChangedData[ViewChanged_FromViewKey] = _lastState;
            _viewChangedData[ViewChanged_ToViewKey] = state;
            _viewChangedData[ViewChanged_ViewDurationKey] = viewDuration;

            Analytics.CustomEvent(ViewChangedKey, _viewChangedData);

            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();

                var parameters = new List<Parameter>();
                // Unity always receives all three keys, including a null FromView. Firebase omits
                // empty names but always includes the duration.
                if (!string.IsNullOrEmpty(_lastState))
                    parameters.Add(new Parameter(ViewChanged_FromViewKey, _lastState));
                if(!string.IsNullOrEmpty(state))
                    parameters.Add(new Parameter(ViewChanged_ToViewKey, state));
                parameters.Add(new Parameter(ViewChanged_ViewDurationKey, viewDuration));

                Firebase.Analytics.FirebaseAnalytics.LogEvent(ViewChangedKey, parameters.ToArray());
            }

            // _lastState is updated last so that the events above carry the previous view as
            // FromView.
            _lastState = state;
        }

        /// <summary>
        /// Unity receives LastView and LastButtonClicked even when they are null. Firebase skips
        /// the empty ones and may log the event with no parameters.
        /// </summary>
        private void ReportPlayerLeft()
        {
            SetDefaultPayloadDataForUnityAnalytics(_playerLeftData);

            _playerLeftData[PlayerLeft_LastViewKey] = _lastState;
            _playerLeftData[PlayerLeft_LastButtonClickedKey] = _lastButtonClicked;

            Analytics.CustomEvent(PlayerLeftKey, _playerLeftData);

            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();

                var parameters = new List<Parameter>();
                if (!string.IsNullOrEmpty(_lastState))
                    parameters.Add(new Parameter(PlayerLeft_LastViewKey, _lastState));
                if (!string.IsNullOrEmpty(_lastButtonClicked))
                    parameters.Add(new Parameter(PlayerLeft_LastButtonClickedKey, _lastButtonClicked));

                Firebase.Analytics.FirebaseAnalytics.LogEvent(PlayerLeftKey, parameters.ToArray());
            }
        }

        /// <summary>
        /// The Unity payload always carries all five keys, with null for any missing value. The
        /// Firebase event includes only the reason if it is non-empty and only the amounts that
        /// have values.
        /// </summary>
        private void ReportBalanceChanged(string reason, long? soft, long? premium, long? deltaSoft, long? deltaPremium)
        {
            SetDefaultPayloadDataForUnityAnalytics(_balanceChangedData);

            _balanceChangedData[BalanceChanged_ReasonKey] = reason;
            _balanceChangedData[BalanceChanged_SoftKey] = soft;
            _balanceChangedData[BalanceChanged_PremiumKey] = premium;
            _balanceChangedData[BalanceChanged_DeltaSoftKey] = deltaSoft;
            _balanceChangedData[BalanceChanged_DeltaPremiumKey] = deltaPremium;

            Analytics.CustomEvent(BalanceChangedKey, _balanceChangedData);

            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();

                var parameters = new List<Parameter>();
                if (!string.IsNullOrEmpty(reason)) 
                    parameters.Add(new Parameter(BalanceChanged_ReasonKey, reason));
                if (soft.HasValue)
                    parameters.Add(new Parameter(BalanceChanged_SoftKey, soft.Value));
                if (premium.HasValue) 
                    parameters.Add(new Parameter(BalanceChanged_PremiumKey, premium.Value));
                if (deltaSoft.HasValue) 
                    parameters.Add(new Parameter(BalanceChanged_DeltaSoftKey, deltaSoft.Value));
                if (deltaPremium.HasValue) 
                    parameters.Add(new Parameter(BalanceChanged_DeltaPremiumKey, deltaPremium.Value));

                Firebase.Analytics.FirebaseAnalytics.LogEvent(BalanceChangedKey, parameters.ToArray());
            }
        }

        private void ReportSourceOpened(string items)
        {
            SetDefaultPayloadDataForUnityAnalytics(_sourceOpenedData);

            _sourceOpenedData[SourceOpened_ItemsKey] = items;

            Analytics.CustomEvent(SourceOpenedKey, _sourceOpenedData);

            if (_isFirebaseReady)
            {
                SetUserPropertiesForFirebaseAnalytics();
                // This uses the single-parameter LogEvent overload, so the item list is the
                // event's only Firebase parameter.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(SourceOpenedKey, SourceOpened_ItemsKey, items);
            }
        }

        private void SetDefaultPayloadDataForUnityAnalytics(IDictionary<string, object> data)
        {
            // Unix time in seconds. DateTime.UtcNow has a UTC kind, so the offset is zero and the
            // conversion doesn't shift the value.
            data[DefaultPayload_TimestampKey] = new DateTimeOffset(DateTime.UtcNow).ToUniversalTime().ToUnixTimeSeconds();
            // IsRegistered is read before the null-conditional checks below, so the account
            // controller is used here as non-null.
            data[DefaultPayload_IsRegisteredKey] = _accountManagementController.IsRegistered;

            if (_accountManagementController.IsRegistered)
            {
                // PlayerId and CharacterName are written only when the player is registered, has
                // an account and has a non-empty character name. Otherwise the dictionary keeps
                // whatever values an earlier send left, or lacks those keys.
                if (_accountManagementController?.Account != null  && !string.IsNullOrEmpty(_characterController?.Name))
                {
                    data[DefaultPayload_PlayerIdKey] = _accountManagementController.Account.PlayerId;
                    data[DefaultPayload_CharacterNameKey] = _characterController.Name;
                }
            }
        }

        private void SetUserPropertiesForFirebaseAnalytics()
        {
            // Called before every Firebase event so the properties follow login and character
            // changes. PlayerId is set only when an account exists.
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_IsRegisteredKey, _accountManagementController.IsRegistered.ToString());
            if (_accountManagementController?.Account != null)
            {
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_PlayerIdKey, _accountManagementController.Account.PlayerId);
            }
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_Platform, Application.platform.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_AppBundleId, Application.identifier);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_Backend, GameSparksSettings.ApiKey);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_BackendStage, GameSparksSettings.PreviewBuild ? "Preview" : "Live");
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_AppVersion, $"{_vInfo.Major}.{_vInfo.Minor}.{_vInfo.Revision}.{_vInfo.Build}");
            if (_characterController != null && !string.IsNullOrEmpty(_characterController.Name))
            {
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty(DefaultPayload_CharacterNameKey, _characterController.Name);
                // Once a character name is known, it also becomes the Firebase user id.
                Firebase.Analytics.FirebaseAnalytics.SetUserId(_characterController.Name);
            }
        }
    }
}
