/*
 * Holds the player's audio, language, notification and warning settings. They are read from the
 * account document when present, with a PlayerPrefs-cached copy as fallback. Setters write into
 * whichever settings object is active, and volume or mute changes broadcast a VolumeSettings
 * signal. SaveSettings sends the settings to the backend and re-caches them once it responds;
 * LoadSettings fetches them, stores them on the account document and caches them. Initialize runs
 * once unless forced, taking settings straight from the account when they exist and otherwise
 * loading them, while IsInitializing blocks overlapping starts.
 */
using System;
using I2.Loc;
using Newtonsoft.Json;
using CaldaNex.Data.Audio;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;
using Opencoding.Console;
using CaldaNex.UI.Toaster;
using static CaldaNex.UI.Popup.Blocker;
using CaldaNex.Extensions;
using CaldaNex.Data;
using GameSparks.Api.Responses;
using CaldaNex.Data.Cloudsync;

namespace CaldaNex.Control
{
    public class SettingsController : ISettingsController, IGSInitialize
    {
        private readonly Zenject.SignalBus _signalBus;
        private readonly GamesparksController _gamesparksController;
        private readonly ICharacterController _characterController;
        private readonly ICredentialsController _credsController;
        private readonly IAccountManagementController _accountController;
        private readonly IAuthenticationController _authController;
        private readonly ISyncedCollectionService _collectionService;

        /// <summary>
        /// Resolves to the account document's settings when every link in the chain exists, and
        /// otherwise to _tempSettings, so writes made before an account is loaded land in the
        /// temporary copy.
        /// </summary>
        private AccountSettings _settings => _accountController?.Account?.PlayerDocument?.AccountSettings ?? _tempSettings;
        private AccountSettings _tempSettings { get; set; }

        /// <summary>
        /// Stored volumes are integers from 0 to 100, defaulting to 50; the public properties
        /// divide by 100, so a stored 75 reads as 0.75f.
        /// </summary>
        private int _musicVolume => _settings.volumeMusic ?? 50;
        private int _effectVolume => _settings.volumeSFX ?? 50;

        public float MusicVolume => (float)_musicVolume / 100;
        public float EffectVolume => (float)_effectVolume / 100;
        public string Language => _settings.language;
        /// <summary>
        /// When unset, both notification flags default to off and warnings default to on.
        /// </summary>
        public bool AllowPushNotifications => _settings.notificationPush ?? false;
        public bool InGameNotifications => _settings.notificationInGame ?? false;
        public bool AllowWarnings => _settings.autoCompleteWarning ?? true;

        /// <summary>
        /// Mute flags live only in memory; they are not part of AccountSettings, so they are
        /// neither saved nor cached.
        /// </summary>
        public bool IsMuted => _muted;
        public bool IsMusicMuted => _musicMuted;
        public bool IsEffectMuted => _effectsMuted;

        public int Priority => 2;
        // --- IGSInitialize

        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;

        private bool _muted;
        private bool _musicMuted;
        private bool _effectsMuted;

        [Inject]
        public SettingsController(Zenject.SignalBus signalBus, GamesparksController gamesparksController, ICharacterController characterController, ICredentialsController credsController,
             IAccountManagementController accountController, IAuthenticationController authController, ISyncedCollectionService collectionService)
        {
            // The defaults are assigned first so _settings has a fallback even without a cache;
            // LoadCachedSettings may then replace them.
            _tempSettings = AccountSettings.Default;
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            _credsController = credsController;
            _accountController = accountController;
            _authController = authController;
            _signalBus = signalBus;
            _characterController = characterController;
            _collectionService = collectionService;

            LoadCachedSettings();
            // Broadcasts the starting volumes and mute flags so audio listeners begin in sync with
            // the loaded settings.
            AudioSettingsChanged();
        }

        #region Change Settings
        public void ChangeLanguage(string language)
        {
            // Stores LocalizationManager.CurrentLanguage rather than the parameter, so the
            // localization language has to be switched before this is called.
            _settings.language = LocalizationManager.CurrentLanguage;
        }

        public void ChangeMusicVolume(float volume)
        {
            // Clamps, scales and truncates: 0.555 becomes 55, and inputs outside 0 to 1 become 0
            // or 100.
            _settings.volumeMusic = (int)(Mathf.Clamp01(volume) * 100);
            AudioSettingsChanged();
        }

        public void ChangeEffectVolume(float volume)
        {
            _settings.volumeSFX = (int)(Mathf.Clamp01(volume) * 100);
            AudioSettingsChanged();
        }

        public void PushNotifications(bool allow)
        {
            // An unchanged value returns early without touching the settings object.
            if (allow == AllowPushNotifications)
            {
                return;
            }

            _settings.notificationPush = allow;
        }
        #endregion

        /// <summary>
        /// Changes stay local until this is called; the PlayerPrefs cache is refreshed only when
        /// the backend response arrives.
        /// </summary>
        public void SaveSettings()
        {
            _gamesparksController.SetAccountSettings(_settings, OnSettingsSubmit);
        }

        private void OnSettingsSubmit(SetSettingsResponse obj)
        {
            CacheSettings();
        }

        public void LoadSettings(Action<bool> onComplete)
        {
            // On success the settings are stored before onComplete(true); on error the message is
            // shown as a toast and onComplete(false) runs.
            _gamesparksController.GetAccountSettings((x) =>
            {
                OnSettingsReceived(x);
                onComplete?.Invoke(true);
            }, (error) =>
            {
                _signalBus.Fire(new Toaster.Signal(error));
                onComplete?.Invoke(false);
            });
        }

        private void CacheSettings()
        {
            // Serialized with Json.NET under the "cachedSettings" key, the same key
            // LoadCachedSettings reads back.
            PlayerPrefs.SetString("cachedSettings", JsonConvert.SerializeObject(_settings));
            PlayerPrefs.Save();
        }

        private void LoadCachedSettings()
        {
            if (!PlayerPrefs.HasKey("cachedSettings"))
                return;

            // A null deserialization result leaves the current _tempSettings in place.
            var settings = JsonConvert.DeserializeObject<AccountSettings>(PlayerPrefs.GetString("cachedSettings"));
            if (settings != null)
                _tempSettings = settings;
        }

        private void OnSettingsReceived(GetSettingsResponse obj)
        {
            // Replacing the account's settings object makes _settings resolve to it from now on;
            // the language is applied only when it is not blank.
            _accountController.Account.PlayerDocument.AccountSettings = obj.accountSettings;

            if (!string.IsNullOrWhiteSpace(obj.accountSettings.language))
            {
                LocalizationManager.CurrentLanguage = obj.accountSettings.language;
            }
            
            CacheSettings();
        }

        public void GameWarnings(bool allow)
        {
            if (allow == AllowWarnings)
            {
                return;
            }

            _settings.autoCompleteWarning = allow;
        }

        public void MuteSound(bool mute)
        {
            _muted = mute;
            AudioSettingsChanged();
        }

        public void MuteMusic(bool mute)
        {
            _musicMuted = mute;
            AudioSettingsChanged();
        }

        public void MuteEffects(bool mute)
        {
            _effectsMuted = mute;
            AudioSettingsChanged();
        }

        public void Logout() => _authController.Logout();

        public void AddAccount(string name, string password) => _authController.Login(name, password, true);
        public void ChangeAccount(string accountName)
        {
            // Requests with a blank name, or with the email already signed in, are ignored.
            if (string.IsNullOrWhiteSpace(accountName) || _accountController.Account?.PlayerDocument?.PlayerEmail?.Email == accountName)
                return;

            _authController.Login(accountName, true);
        }

        /// <summary>
        /// Sends volumes as 0 to 1 floats plus the overall, effects and music mute flags in one
        /// signal.
        /// </summary>
        private void AudioSettingsChanged() => _signalBus.Fire(new VolumeSettings(EffectVolume, MusicVolume, _muted, _effectsMuted, _musicMuted));

        #region IGSInit

        /// <summary>
        /// Returns while already initialized or initializing. When the account already has
        /// settings, it finishes synchronously; otherwise IsInitialized takes the load result, so a
        /// failed load leaves it false and a later call can retry.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized || IsInitializing)
            {
                return;
            }

            IsInitializing = true;

            if (CanInitializeFromAccountController())
            {
                return;
            }

            LoadSettings((x) =>
            {
                IsInitialized = x;
                IsInitializing = false;
            });
        }

        public void Initialize(bool force)
        {
            // Force skips the already-initialized and in-progress check, so a forced call re-reads
            // settings even while another load is pending.
            if (!force)
            {
                if (IsInitialized || IsInitializing)
                {
                    return;
                }
            }

            IsInitializing = true;

            if (CanInitializeFromAccountController())
            {
                return;
            }

            LoadSettings((x) =>
            {
                IsInitialized = x;
                IsInitializing = false;
            });
        }

        /// <summary>
        /// Returns false when the account has no settings yet, leaving IsInitializing true for the
        /// caller's LoadSettings path to clear.
        /// </summary>
        private bool CanInitializeFromAccountController()
        {
            if (_accountController.Account.PlayerDocument.AccountSettings == null)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(_accountController.Account.PlayerDocument.AccountSettings.language))
            {
                LocalizationManager.CurrentLanguage = _accountController.Account.PlayerDocument.AccountSettings.language;
            }

            CacheSettings();

            IsInitialized = true;
            IsInitializing = false;
            return true;
        }

        public void ResetGameData()
        {
            Debug.Log("Resetting cache");
            // Clears the synced collection cache and quits; the cached settings in PlayerPrefs are
            // left as they are.
            _collectionService.ResetCache();
            Application.Quit();
        }
        #endregion
    }
}
