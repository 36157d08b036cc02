/*
 * Drives navigation between game views. Requests arrive as ChangeViewSignal on the signal bus and
 * go through ChangeView, which may ask the current view to confirm. ChangeState then records the
 * move in a back-stack and CreateView is called. SwapViewAsync brings a new view in invisibly,
 * waits up to about a second for it to finish loading, disposes the old view and unloads its
 * scene, then fires the loading-panel, header and view-changed signals in an order set by the
 * loading mode. _sceneChanging is set when a change starts and cleared in SwapViewAsync, so
 * requests arriving in between are dropped.
 */
using UnityEngine;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data.Signals;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
using CaldaNex.View;
using Opencoding.Console;
using CaldaNex.UI.Toaster;
using static CaldaNex.UI.LoadingPanel;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using CaldaNex.View;
using System.Linq;
using System;
using static CaldaNex.UI.Popup.Blocker;
using CaldaNex.Interfaces;
using CaldaNex.Data.Signals;
using CaldaNex.Hangar;

namespace CaldaNex.Control
{
    public partial class SceneViewControllerAsync : IViewController, IStateMachineController
    {
        /// <summary>
        /// Decides whether the loading panel and header signals fire before or after the old view's
        /// scene is unloaded in SwapViewAsync; it starts as Before.
        /// </summary>
        private enum ELoadingMode
        {
            Before,
            After
        }

        /// <summary>
        /// Follows the last accepted signal rather than the view on screen, because ChangeState
        /// replaces _currentSignal before the new view is created.
        /// </summary>
        public States CurrentState => _currentSignal.State;
        public StaticCanvas StaticCanvas
        {
            get
            {
                return _staticCanvas;
            }
        }
        public UiCanvas UiCanvas
        {
            get
            {
                return _uiCanvas;
            }
        }

        private readonly IFTUEController _ftueController;
        private readonly SignalBus _signalBus;
        private readonly DiContainer _container;
        /// <summary>
        /// Back-stack of previously active signals, most recent last; States.Previous navigates to
        /// its last entry, and Lounge or Popup clear it.
        /// </summary>
        private readonly List<ChangeViewSignal> _states;
        private readonly UiCanvas _uiCanvas;
        private readonly StaticCanvas _staticCanvas;
        private readonly ICoroutineController _coroutineController;
        /// <summary>
        /// True from the moment a change is accepted until SwapViewAsync begins presenting the new
        /// view; ChangeView drops every request while it is set.
        /// </summary>
        private bool _sceneChanging = false;
        /// <summary>
        /// Set while navigating back, so the nested ChangeState pops the stack instead of pushing
        /// the state being left.
        /// </summary>
        private bool _previousTrigger = false;

        private BaseView _currentView;
        private ChangeViewSignal _currentSignal;

        private ELoadingMode _loadingMode = ELoadingMode.Before;
        private Camera _mainCamera;

        [Inject]
        public SceneViewControllerAsync(SignalBus signalBus, States initialState, DiContainer container, UiCanvas uiCanvas, StaticCanvas staticCanvas, ICoroutineController coroutineController, IFTUEController ftueController)
        {
            _ftueController = ftueController;
            _signalBus = signalBus;
            _coroutineController = coroutineController;
            // The initial state is wrapped in a forced signal with no data, so CurrentState is
            // valid before any navigation happens.
            _currentSignal = new ChangeViewSignal(initialState, null, true);
            _states = new List<ChangeViewSignal>();
            _uiCanvas = uiCanvas;
            _staticCanvas = staticCanvas;

            _signalBus.Subscribe<ChangeViewSignal>(ChangeView);
            // Raw States messages only log an error; real navigation goes through ChangeViewSignal
            // and ChangeView.
            _signalBus.Subscribe<States>(ChangeState);

            _container = container;
            CreateView(initialState);
            _mainCamera = Camera.main;
        }

        private void ChangeState(States state)
        {
            Debug.LogError("ViewController -> ChangeState");
        }

        private async Task SwapViewAsync(BaseView view, ChangeViewSignal changeViewParams)
        {
            Resources.UnloadUnusedAssets();
            FusionButton.SetBlock(true, false);

            // Upper bound in seconds on waiting for the view to report loaded; a view that never
            // completes is shown after about one second anyway.
            float timer = 1f;
            // In Unity UI the first sibling draws first, so the incoming view renders beneath its
            // siblings while it loads.
            view.transform.SetAsFirstSibling();
            // Clearing the flag here lets ChangeView accept new requests while the rest of the
            // swap is still running.
            _sceneChanging = false;

            view.Load(changeViewParams.Data);

            // A temporary CanvasGroup at alpha 0 keeps the view invisible while it activates and
            // loads; it is raised to 1 and then destroyed further down.
            var viewCg = view.gameObject.AddComponent<CanvasGroup>();
            viewCg.alpha = 0f;
            view.gameObject.SetActive(true);
            _signalBus.Fire(new CaldaNex.UI.Popup.Blocker.Signal(CaldaNex.UI.Popup.Blocker.Source.Device, CaldaNex.UI.Popup.Blocker.Status.Loading, GetType().Name, false, true));

            // Polls once per frame; at 60 frames per second the timer reaches zero after roughly
            // 60 iterations.
            while (!view.IsLoadingCompleted && timer > 0f)
            {
                timer -= Time.deltaTime;
                await new WaitForEndOfFrame();
            }

            // _currentView points at the new view before the old one is disposed and its scene
            // unloaded.
            var oldView = _currentView;
            _currentView = view;

            // Before hides the loading panel and shows the new header first, then tears down the
            // old scene; After keeps the panel up until the old scene is gone.
            switch (_loadingMode)
            {
                case ELoadingMode.Before:
                    _signalBus.Fire(new CaldaNex.UI.LoadingPanel.Signal(false));
                    _signalBus.Fire(_currentView?.HeaderValue);

                    if (oldView != null)
                    {
                        oldView.Dispose();

                        // The scene name comes from the old view's State, so each view's scene
                        // must be named after its state value.
                        await SceneManager.UnloadSceneAsync(oldView?.State.ToString());
                        oldView = null;
                        await Resources.UnloadUnusedAssets();
                    }
                    break;
                case ELoadingMode.After:
                    if (oldView != null)
                    {
                        oldView.Dispose();

                        await SceneManager.UnloadSceneAsync(oldView?.State.ToString());
                        oldView = null;
                        await Resources.UnloadUnusedAssets();
                    }

                    _signalBus.Fire(new CaldaNex.UI.LoadingPanel.Signal(false));
                    _signalBus.Fire(_currentView?.HeaderValue);
                    break;
            }

            _signalBus.Fire(new ViewChangedSignal(CurrentState));

            viewCg.alpha = 1f;

            // The FTUE popup for a state appears only when the view does not hide it and the
            // controller reports it has not been shown yet.
            if (!_currentView.HideFTUE
                && !_ftueController.HasShownFTUE(_currentView.State))
            {
                _ftueController.ShowViewPopup(_currentView.State);
            }

            // DestroyImmediate removes the fade group in the same frame, so it does not linger on
            // the view after the swap.
            UnityEngine.Object.DestroyImmediate(viewCg);

            // Pairs with the Loading blocker fired before the wait; input is unblocked only after
            // this point.
            _signalBus.Fire(new CaldaNex.UI.Popup.Blocker.Signal(CaldaNex.UI.Popup.Blocker.Source.Device, CaldaNex.UI.Popup.Blocker.Status.Complete, GetType().Name, false, true));
            FusionButton.SetBlock(false, false);
            Resources.UnloadUnusedAssets();
        }

        
        /// <summary>
        /// Updates the back-stack and _currentSignal for an accepted request; asking for the
        /// current state, or for Previous with an empty stack, does nothing.
        /// </summary>
        private void ChangeState(ChangeViewSignal param)
        {
            var tempState = param.State;

            if (tempState == CurrentState)
                return;

            if (tempState == States.Previous && _states.Count <= 0)
                return;

            switch (tempState)
            {
                // Previous re-enters ChangeView with the top of the stack and sets
                // _previousTrigger, so the nested ChangeState pops instead of pushes; this call
                // returns without changing _currentSignal.
                case States.Previous:
                    _previousTrigger = true;
                    ChangeView(_states.Last());
                    return;
                // Lounge and Popup reset the history, so after the push below the stack holds only
                // the state being left.
                case States.Lounge:
                case States.Popup:
                    _states.Clear();
                    break;
            }

            if (!_previousTrigger)
            {
                // An older entry for the target state is dropped before the push. For example,
                // stack [Lounge, Source] with current Formation, then going to Source, gives
                // [Lounge, Formation].
                var state = _states.FirstOrDefault(s => s.State == param.State);

                if (state != null)
                    _states.Remove(state);

                _states.Add(_currentSignal);
            }
            else if (_states.Count > 0)
            {
                // Going back removes the entry that was just navigated to from the top of the
                // stack.
                _states.RemoveAt(_states.Count - 1);
            }

            _previousTrigger = false;
            _currentSignal = param;
        }

        public void ChangeView(ChangeViewSignal changeViewParams)
        {
            if (_sceneChanging)
                return;

            // Previous is resolved by ChangeState into the stored signal, which comes back into
            // this method as a concrete request.
            if (changeViewParams.State == States.Previous)
            {
                ChangeState(changeViewParams);
                return;
            }

            if (_currentView != null && _currentView.State == changeViewParams.State)
            {
                // Requesting the view already shown only clears a pending back-navigation flag.
                _previousTrigger = false;
                return;
            }

            // Unless Force is set, the current view may intercept. When CheckForVerification
            // returns true, the change waits for its callback, which either proceeds or resets the
            // flags; when it returns false, the change proceeds immediately below.
            if (_currentView != null && !changeViewParams.Force && _currentView.CheckForVerification((continueToNextState) =>
            {
                if (continueToNextState)
                {
                    _sceneChanging = true;
                    ChangeState(changeViewParams);
                    CreateView(changeViewParams);
                    return;
                }

                _previousTrigger = false;
                _sceneChanging = false;
            }))
            {
                return;
            }

            _sceneChanging = true;
            ChangeState(changeViewParams);
            CreateView(changeViewParams);
        }

        private void ShowLoadingPanel(States state)
        {
            // Dailies and GeneralTasks show the loading panel only when the most recent stack
            // entry is Lounge; the listed states below always show it.
            if (_states.Count > 0 &&  _states.Last().State == States.Lounge)
            {
                if (state == States.Dailies || state == States.GeneralTasks)
                {
                    _signalBus.Fire(new CaldaNex.UI.LoadingPanel.Signal(true));
                    return;
                }
            }

            switch (state)
            {
                case States.Lounge:
                case States.Source:
                case States.Formation:
                case States.Salary:
                case States.Warp:
                case States.Contracts:
                    _signalBus.Fire(new CaldaNex.UI.LoadingPanel.Signal(true));
                    break;
                default:
                    break;
            }
        }

        private void ToggleMainCamera(States state)
        {
            // The main camera is turned off for Lounge, Warp and Contracts and turned on for every
            // other state.
            if (state == States.Lounge || state == States.Warp || state == States.Contracts)
            {
                _mainCamera.gameObject.SetActive(false);
            }
            else
            {
                _mainCamera.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Keeps the hangar scene for Lounge and Equipment. For any other state, it cleans up the
        /// first HangarController found under the scene's root objects and then unloads the scene.
        /// </summary>
        private async Task CheckUnloadHangarSceneAsync(States state)
        {
            var scene = SceneManager.GetSceneByBuildIndex(UnityConstants.Scenes.HangarScene);

            if (scene.isLoaded)
            {
                if (state == States.Lounge || state == States.Equipment)
                {
                    return;
                }

                foreach (var obj in scene.GetRootGameObjects())
                {
                    var controller = obj.gameObject.GetComponentInChildren<HangarController>();

                    if (controller != null)
                    {
                        controller.Cleanup();
                        break;
                    }
                }

                await SceneManager.UnloadSceneAsync(UnityConstants.Scenes.HangarScene);
            }
        }
    }
}
