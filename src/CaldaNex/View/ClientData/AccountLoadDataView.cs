/*
 * Runs every injected startup initializer in ascending Priority order as a coroutine while a
 * loading blocker is shown, retrying stalled ones and filling a circular progress bar. It then
 * goes to the lounge or shows a quit notice. The first pass starts each initializer in turn but
 * waits frame by frame only on blocking ones; non-blocking ones are left running. The second pass
 * polls all started initializers each frame until every one reports initialized or any has used up
 * its retries. The blocker is released at the end on either outcome.
 */
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using static CaldaNex.UI.Popup.Blocker;
using UnityEngine;
using Zenject;
using static I2.Loc.ScriptLocalization;
using CoroutineHandle = MovementEffects.CoroutineHandle;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

namespace CaldaNex.View.ClientData
{
    public class AccountLoadDataView : BaseView
    {
        #region InspectorFields

        [SerializeField]
        UICircle _slider;

        #endregion InspectorFields

        #region ClassAttributes

        /// <summary>
        /// A running attempt is restarted once its timer, which accumulates Timing.DeltaTime each
        /// frame, passes this value, or at once if it stops initializing.
        /// </summary>
        const float RETRY_TIME_CAP = 10f;
        /// <summary>
        /// Attempts start at 1 and the loops stop once the count exceeds this cap, so an
        /// initializer is called up to 11 times: the first call plus 10 retries. The last retry
        /// gets only one frame before giving up.
        /// </summary>
        const int RETRY_ATTEMPT_CAP = 10;

        private bool _itemRequestsRunning;

        private List<IGSInitialize> _initializers;

        private bool loadingCharacter;

        private ICoroutineController _coroutineController;
        private IFTUEController _ftueController;
        private SignalBus _signalBus;

        #endregion ClassAttributes

        #region Constructor

        [Inject]
        public void Construct(SignalBus signalBus, ICoroutineController coroutineController, IGSInitialize[] initializers, IFTUEController ftueController)
        {
            _ftueController = ftueController;
            _signalBus = signalBus;
            _initializers = initializers.OrderBy(x => x.Priority).ToList();
            _coroutineController = coroutineController;

            if (_slider == null) return;

            _slider.FillPercent = 0;
        }

        #endregion Constructor

        #region LoadableView

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            // The loading sequence runs on the injected coroutine controller rather than as a
            // Unity coroutine on this view.
            _coroutineController.RunCoroutine(Initialize());
        }

        #endregion

        #region PublicMethods

        public IEnumerator<float> Initialize()
        {
            _signalBus.Fire(new Signal(Blocker.Source.Device, Status.Loading, GetType().Name, false, false));

            var timers = new Dictionary<IGSInitialize, float>();
            var attempts = new Dictionary<IGSInitialize, int>();

            float completed = 0;

            foreach (var initializer in _initializers)
            {
                attempts.Add(initializer, 1);
                timers.Add(initializer, 0);
                initializer.Initialize(true);

                // Non-blocking initializers skip this wait entirely; they stay in timers and are
                // checked again in the second pass.
                while (initializer.IsBlocking && !initializer.IsInitialized && attempts[initializer] <= RETRY_ATTEMPT_CAP)
                {
                    // Unity's overloaded == makes this true once the view is destroyed, which ends
                    // the coroutine before it touches a dead object.
                    if (this == null) yield break;

                    if (!initializer.IsInitializing || timers[initializer] > RETRY_TIME_CAP)
                    {
                        initializer.Initialize(true);
                        timers[initializer] = 0;
                        attempts[initializer]++;
                    }

                    timers[initializer] += Timing.DeltaTime;
                    yield return Timing.WaitForOneFrame;
                }

                if (this == null) yield break;

                // Giving up on one blocking initializer leaves the later ones unstarted; the
                // second pass then finds this one over the cap and reports failure.
                if (attempts[initializer] > RETRY_ATTEMPT_CAP) break;

                if (initializer.IsInitialized)
                {
                    if (_slider != null)
                    {
                        // Progress is completed over the total count; e.g. the third of four
                        // finishing gives (int)(0.75 * 100) = 75.
                        _slider.FillPercent = (int)((++completed / _initializers.Count) * 100);
                    }
                }
            }

			bool capReached = false;

			while (timers.Count > 0 && !capReached)
            {
                if (this == null) yield break;

                // Keys are copied to a list because finished initializers are removed from timers
                // inside the loop.
                foreach (var item in timers.Keys.ToList())
                {
                    // The cap is checked before IsInitialized, so an initializer whose last retry
                    // succeeded still counts as failed.
                    if (attempts[item] > RETRY_ATTEMPT_CAP)
                    {
                        capReached = true;
                        break;
                    }

                    if (item.IsInitialized)
                    {
                        if (timers.ContainsKey(item))
                        {
                            timers.Remove(item);
                        }

                        if (item.IsBlocking)
                        {
                            if (_slider != null)
                            {
                                _slider.FillPercent = (int)((++completed / _initializers.Count) * 100);
                            }
                        }

                        continue;
                    }

                    if (!item.IsInitializing || timers[item] > RETRY_TIME_CAP)
                    {
                        item.Initialize(true);
                        timers[item] = 0f;
                        attempts[item]++;
                    }

                    timers[item] += Timing.DeltaTime;
                }

                yield return Timing.WaitForOneFrame;
            }

            if (this == null) yield break;

            if (capReached)
            {
                // Both the notice's button and its close action quit the application.
                _signalBus.Fire(new NoticePopup.Signal(Errors.initializeDataRequestCapReached, new NoticeButtonData(Application.Quit, ButtonTextId.Ok), Application.Quit));
            }
            else
            {
                GoToLounge();
            }

            _signalBus.Fire(new Signal(Blocker.Source.Device, Status.Complete, GetType().Name, false, true));
        }

        public void GoToLounge()
        {
            // The tutorial gets the first chance to move on; the lounge is opened only when no
            // tutorial step is running afterwards.
            _ftueController.ContinueTutorial();
            if (_ftueController.TutorialIsInProgress)
            {
                return;
            }

            _signalBus.Fire(new ChangeViewSignal(States.Lounge, null));
        }

        public void GoToLogin()
        {
            _signalBus.Fire(new ChangeViewSignal(States.Login, null));
        }

        #endregion PublicMethods
    }
}
