/*
 * Simulates failing requests. DidRequestFail picks a random pause and, about one time in ten,
 * reports a failure. One second later it shows a notice popup, calls the error callback, and fires
 * a failed Blocker signal. Initialize defers, by one frame, adding a debug-panel button that sets
 * IsActive.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data;
using CaldaNex.Data.Debug;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using MovementEffects;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Tools
{
    public class RequestBreaker : IInitializable
    {
        public bool IsActive { get; private set; }

        private readonly SignalBus _signalBus;

        private readonly ICoroutineController _coroutineController;

        [Inject]
        public RequestBreaker(SignalBus signalBus, ICoroutineController coroutineController)
        {
            _isRegistered = false;
            _signalBus = signalBus;
            _coroutineController = coroutineController;
            IsActive = false;
        }

        public bool DidRequestFail(Action<GSError> onError, Type type, out float pause)
        {
            // The pause is spread evenly between 0 and 3 seconds and is set whether or not the
            // request fails.
            pause = UnityEngine.Random.Range(0f, 1f) * 3f;
            // A value drawn from 0 to 100 that falls below 10 gives roughly a 10 percent failure
            // chance.
            if (UnityEngine.Random.Range(0f, 100f) < 10f)
            {
                _coroutineController.RunCoroutine(TriggerFailedResponse(onError, type));
                return true;
            }

            return false;
        }

        private IEnumerator<float> TriggerFailedResponse(Action<GSError> onError, Type type)
        {
            // The error is reported one second later, after the caller has already received true.
            yield return Timing.WaitForSeconds(1f);
            
            var error = new GSError
            {
                Code = $"Random Failure {type} failed.",
                Message = "This was randomly selected for failure. "
            };
            _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error
            ));
            onError?.Invoke(error);
            // This signal comes after the popup and the callback, and it is tagged with this
            // class's name as its source.
            _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Failed, GetType().Name));
        }

        private bool _isRegistered;

        public void Initialize()
        {
            // Registration is queued for the next frame through the coroutine controller instead
            // of running inside Initialize.
            _coroutineController.RunNextFrame(Register);
        }

        private void Register()
        {
            _signalBus.Fire(new CaldaNex.Control.DebugPanel.Signal(new DebugRequest[]
            {
                new DebugRequest
                {
                    action = DebugRequest.EAction.Add,
                    description = "Break requests",
                    onClick = () => IsActive = true,
                    text = "Activate"
                }
            }));
        }
    }
}
