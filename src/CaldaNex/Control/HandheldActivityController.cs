/*
 * Shows a shared blocker object while any loading request is outstanding, driven by Blocker.Signal
 * messages from the signal bus. Loading signals raise per-caller counts and per-source counters,
 * Complete and Failed lower them, and CheckState activates the blocker only while the two source
 * counters sum above zero. A Countdown coroutine, restarted by new Loading signals, watches for
 * five seconds of frames with nothing outstanding and then logs callers whose counts never
 * balanced. Loading signals without a graphic also hide the spinner until their caller completes
 * with ShowGraphic set.
 */
using System.Collections.Generic;
using CaldaNex.Control;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using Opencoding.Console;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class HandheldActivityController
    {
        /// <summary>
        /// Uses activeInHierarchy, so this is also false when a parent of the blocker is inactive.
        /// </summary>
        public bool IsBlocking
        {
            get { return _blocker.activeInHierarchy; }
        }

        private readonly ICoroutineController _coroutineController;

        /// <summary>
        /// A signal whose source is neither GameSparks nor Device raises and lowers both counters.
        /// </summary>
        private int _activityRequests;
        private int _gamesparksRequests;
        private readonly GameObject _blocker;
        private byte _stopActivity;
        private bool _activityOn;
        private bool _reset; 
        private bool _countdownRunning;

        /// <summary>
        /// Per-caller balance of Loading minus Complete/Failed signals, clamped at zero and used
        /// only for the diagnostic log in Countdown.
        /// </summary>
        private readonly Dictionary<string, int> _counters;

        [Inject]
        public HandheldActivityController(SignalBus signalBus, Blocker blocker, ICoroutineController coroutineController)
        {
            _counters = new Dictionary<string, int>();
            _coroutineController = coroutineController;
            _blocker = blocker.gameObject;
            // Starts hidden; only a Loading signal that raises a counter makes CheckState show it.
            _blocker.SetActive(false);

            // all signals enter here - first to request will show,
            // last to disable will disable
            signalBus.Subscribe<Blocker.Signal>(SetActivityState);
        }
        
        /// <summary>
        /// Caller of the latest Loading signal that asked to hide the spinner; only a later
        /// Complete/Failed from that same caller with ShowGraphic set turns it back on.
        /// </summary>
        private string hideCaller;

       
        private IEnumerator<float> Countdown()
        {
            if (_countdownRunning) yield break;

            float timer = 0;
            while (timer < 5f)
            {
                // A Loading signal arriving while the countdown runs sets _reset, restarting the
                // five-second window from zero.
                if (_reset)
                {
                    timer = 0;
                    _reset = false;
                }

                // Any outstanding request ends the countdown early and discards the per-caller
                // counts.
                if (_activityRequests + _gamesparksRequests > 0)
                {
                    _countdownRunning = false;
                    _counters?.Clear();
                    yield break;
                }

                timer += Time.deltaTime;
                yield return 0f;
            }

            // Reached only after five seconds of frame time with nothing outstanding; callers
            // still above zero are logged, then both counters are forced to zero.
            _counters?.ForEach(x =>
            {
                if (x.Value > 0) Debug.LogError(string.Format("{0}:{1} remaining blocker messages", x.Key, x.Value));
            });

            _countdownRunning = false;
            _activityRequests = 0;
            _gamesparksRequests = 0;
        }

        private void SetActivityState(Blocker.Signal signal)
        {
            switch (signal.Status)
            {
                case Blocker.Status.Loading:
                    // This runs before the IgnoreBlocker check, so even an ignored signal can hide
                    // the spinner and take over hideCaller.
                    if (!signal.ShowGraphic)
                    {
                        hideCaller = signal.Caller;
                        var blocker = _blocker.GetComponent<Blocker>();
                        if (blocker)
                        {
                            blocker.spinner.gameObject.SetActive(false);
                        }
                    }
                    // Returning here also skips the clamping, reordering and CheckState below, so
                    // the blocker is left as it was.
                    if (signal.IgnoreBlocker) return;
                    if (_counters.ContainsKey(signal.Caller)) _counters[signal.Caller]++;
                    else _counters.Add(signal.Caller, 1);

                    if (!_countdownRunning)
                    {
                        _coroutineController.RunCoroutine(Countdown());
                    }
                    else
                    {
                        _reset = true;
                    }

                    if (signal.Source == Blocker.Source.GameSparks)
                    {
                        _gamesparksRequests++;
                    }
                    else if (signal.Source == Blocker.Source.Device)
                    {
                        _activityRequests++;
                    }
                    else
                    {
                        _activityRequests++;
                        _gamesparksRequests++;
                    }

                    break;
                case Blocker.Status.Complete:
                case Blocker.Status.Failed:
                    // Unknown callers leave the per-caller counts alone but still lower the source
                    // counters.
                    if (_counters.ContainsKey(signal.Caller))
                    {
                        _counters[signal.Caller]--;
                        if (_counters[signal.Caller] < 0)
                        {
                            Debug.LogError(signal.Caller + " blocker fail/complete called too often");
                            _counters[signal.Caller] = 0;
                        }
                    }
                    
                    if (signal.Source == Blocker.Source.GameSparks)
                    {
                        _gamesparksRequests--;
                    }
                    else if (signal.Source == Blocker.Source.Device)
                    {
                        _activityRequests--;
                    }

                    else
                    {
                        _activityRequests--;
                        _gamesparksRequests--;
                    }
                    if (signal.ShowGraphic && !string.IsNullOrWhiteSpace(hideCaller) && hideCaller == signal.Caller)
                    {
                        var blocker = _blocker.GetComponent<Blocker>();
                        if (blocker)
                        {
                            blocker.spinner.gameObject.SetActive(true);
                        }
                    }

                    break;
            }
            // Example: a Complete with no earlier Loading drops a counter to -1; resetting it to 0
            // lets the next Loading show the blocker again.
            if (_gamesparksRequests < 0) _gamesparksRequests = 0;
            if (_activityRequests <= 0) _activityRequests = 0;
            
            
            // Moving the blocker to the last sibling makes it draw above its sibling UI elements.
            _blocker.transform.SetAsLastSibling();
            CheckState();
        }

        private void CheckState()
        {
            bool shouldBeActive = _activityRequests + _gamesparksRequests > 0;

            //deciding change enable/disable state.
            if (_blocker.gameObject.activeInHierarchy != shouldBeActive)
            {
                _blocker.gameObject.SetActive(shouldBeActive);
            }
        }
    }
}
