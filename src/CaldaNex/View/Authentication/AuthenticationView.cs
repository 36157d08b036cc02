/*
 * Starts a login once the GameSparks platform is ready, then moves to the client-update view when
 * the login reply carries readable script data. OnLoad subscribes to AuthenticationResponse
 * signals and starts background audio. Update waits each frame until GS.Instance and its platform
 * exist, then asks the controller to authenticate with stored credentials, falling back to device
 * authentication through the callback when none are stored. OnDispose removes the subscription.
 */
using Cinemachine;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Authentication
{
    public class AuthenticationView : BaseView
    {
        private IAuthenticationController _authController;
        private IAudioController _audioController;

        private SignalBus _signalBus;

        /// <summary>
        /// Set after the first request; nothing shown resets it, so Update sends authentication at
        /// most once per view instance.
        /// </summary>
        private bool sentAuth;

        [Inject]
        public void Construct(SignalBus signalBus, IAuthenticationController authController,
            IAudioController audioController)
        {
            _signalBus = signalBus;
            _audioController = audioController;
            _authController = authController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);

            _signalBus.Subscribe<AuthenticationResponse>(OnAuth);

            _audioController.ClearAllAudio();
            _audioController.PlayBackground(0, true);
        }

        private void Update()
        {
            // Sending before the GameSparks instance and its platform exist would start the login
            // too early, so the request waits for a later frame.
            if ((GS.Instance == null) || (GS.Instance.GSPlatform == null)) return;

            if (sentAuth) return;

            _authController.AuthenticateUsingCredentials(AuthenticateWithCredentials);
            sentAuth = true;
        }

        protected override void OnDispose()
        {
            _signalBus.TryUnsubscribe<AuthenticationResponse>(OnAuth);

            base.OnDispose();
        }

        private void OnAuth(AuthenticationResponse obj)
        {
            // If the script JSON fails to parse, the exception is logged and no view change is
            // fired; a parse that yields null is ignored the same way.
            CustomAuthenticationResponse jsono = null;
            try
            {
                jsono = JsonConvert.DeserializeObject<CustomAuthenticationResponse>(obj.ScriptData.JSON);
            }
            catch (System.Exception exception)
            {
                Debug.LogError(exception);
            }

            if (jsono != null)
            {
                _signalBus.Fire(new ChangeViewSignal(
                    States.UpdateClient,
                    jsono,
                    false));
            }
        }

        /// <summary>
        ///     If we don't have stored credentials, authenticate using the device
        /// </summary>
        private void AuthenticateWithCredentials(bool hasCredentials)
        {
            if (!hasCredentials)
            {
                _authController.AuthenticateDevice();
            }
        }
    }
}
