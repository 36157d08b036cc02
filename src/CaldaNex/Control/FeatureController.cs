/*
 * Decides whether a named game feature is enabled for the current character. It uses
 * `FeatureSettings` received either as a signal or embedded in the authentication response's
 * script-data JSON. Until settings arrive, and for names they do not list, every check returns
 * true. The class also registers as an I2 localization parameter manager, so parameters named
 * "<FEATURE>_LEVEL" resolve to that feature's minimum level.
 */
using System;
using System.Linq;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using I2.Loc;
using Newtonsoft.Json;
using Zenject;

namespace CaldaNex.Control
{
    public class FeatureController : IFeatureController, ILocalizationParamsManager
    {
        private readonly SignalBus _signalBus;
        /// <summary>
        /// Field-injected; when it is null, the level comparison in `FeatureActive` evaluates to
        /// false.
        /// </summary>
        [Inject] private ICharacterController _character;

        private FeatureSettings _featureSettings;

        /// <summary>
        /// Suffix appended to an upper-cased feature key to form a localization parameter name.
        /// </summary>
        private const string Tag = "_LEVEL";

        [Inject]
        public FeatureController(SignalBus signalBus)
        {
            _signalBus = signalBus;

            _signalBus.Subscribe<AuthenticationResponse>(OnAuthentication);
            _signalBus.Subscribe<FeatureSettings>(OnFeatureSettings);

            ScriptMessage_AppVersionUpdate_Message.Listener += OnVersionUpdate;

            // Registers only once, then re-localizes everything so existing texts can pick up the
            // level parameters.
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        private void OnFeatureSettings(FeatureSettings latestSettings)
        {
            _featureSettings = latestSettings;
        }

        private void OnVersionUpdate(ScriptMessage_AppVersionUpdate_Message obj)
        {
        }

        private void OnAuthentication(AuthenticationResponse obj)
        {
            CustomAuthenticationResponse data = null;
            // Malformed JSON is ignored, and the previous settings stay in place.
            try
            {
                data = JsonConvert.DeserializeObject<CustomAuthenticationResponse>(obj.ScriptData.JSON);
            }
            catch (Exception)
            {
            }

            if (data?.FeatureSettings != null)
            {
                OnFeatureSettings(data.FeatureSettings);
            }
        }

        public bool FeatureActive(string name)
        {
            if (_featureSettings == null)
            {
                return true;
            }

            if (!_featureSettings.ContainsKey(name))
            {
                return true;
            }

          var feature = _featureSettings[name];
            // Example: with `MinimumLevel` 5, a level-4 character gets false and a level-5 one
            // gets true, provided `IsActive` is not false.
            return feature.IsActive != false && feature.MinimumLevel <= _character?.Level;
        }

        public bool FeatureActive(string name, out int level)
        {
            // Stays 0 when there are no settings or the name is unlisted.
            level = 0;
            
            if (_featureSettings == null)
            {
                return true;
            }

            if (!_featureSettings.ContainsKey(name))
            {
                return true;
            }

            var feature = _featureSettings[name];
            level = feature.MinimumLevel;
            
            return feature.IsActive != false && feature.MinimumLevel <= _character?.Level;
        }

        public bool FeatureActive<T, TZ>(GSTypedRequest<T, TZ> request)
            where T : GSTypedRequest<T, TZ>
            where TZ : GSTypedResponse
        {
            if (_featureSettings == null)
            {
                return true;
            }

            // Maps specific request types to feature names; any other request is allowed.
            switch (request)
            {
                case GameSparks.Api.Requests.LogEventRequest_OPEN_SOURCE _:
                case GameSparks.Api.Requests.LogEventRequest_GET_SOURCE_DETAILS _:
                    return FeatureActive("source");

                case GameSparks.Api.Requests.LogEventRequest_CLAIM_SALARY _:
                case GameSparks.Api.Requests.LogEventRequest_FREEZE_SALARY _:
                case GameSparks.Api.Requests.LogEventRequest_GET_SALARY_DETAILS _:
                case GameSparks.Api.Requests.LogEventRequest_GET_SALARY_REWARD_TABLE _:
                    return FeatureActive("salary");

                case GameSparks.Api.Requests.LogEventRequest_GET_OPPONENTS _:
                case GameSparks.Api.Requests.LogEventRequest_GET_TOPX _:
                    return FeatureActive("arena");
            }

            return true;
        }

        public string GetParameterValue(string param)
        {
            if (_featureSettings == null)
            {
                return null;
            }

            // Example: key "arena" matches param "ARENA_LEVEL" and returns its `MinimumLevel` as
            // text; unmatched params get null.
            var featureKey = _featureSettings.Keys.FirstOrDefault(x => x.ToUpper() + Tag == param);
            if (!string.IsNullOrWhiteSpace(featureKey))
            {
                return _featureSettings[featureKey].MinimumLevel.ToString();
            }

            return null;
        }
    }
}
