/*
 * Runs screen navigation with a back stack. `ChangeViewSignal`s go to `ChangeView`. It ignores the
 * state already shown, lets the current view defer or cancel through a verification callback,
 * records history in `ChangeState`, and then builds the new view in `CreateView`. Views that load
 * through requests are swapped in by a coroutine: it hides the view with a zero-alpha CanvasGroup,
 * blocks input and may unload the hangar scene until the view finishes loading or one second
 * passes. Other views are swapped at once. Going back pops the last stored signal and replays it
 * through `ChangeView`, with `_previousTrigger` telling `ChangeState` to pop rather than push.
 */
using CaldaNex.Data.Signals;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using CaldaNex.UI.Popup;
using BuildSettings = CaldaNex.ScenesGlobals;
using CaldaNex.View;
using I2.Loc;
using MovementEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace CaldaNex.Control {
	[Obsolete("Use the Scene View Controller")]
	public class ViewController : IViewController, IStateMachineController {
		private readonly SignalBus _signalBus;
		private readonly DiContainer _container;

		/// <summary>
		/// The back stack of earlier signals, oldest first. Moving to Lounge or Login clears it.
		/// </summary>
		private readonly List<ChangeViewSignal> _states;
		private readonly List<BaseView> _views;
		private readonly UiCanvas _uiCanvas;
		private readonly StaticCanvas _staticCanvas;
		private readonly ICoroutineController _coroutineController;

		/// <summary>
		/// This is set only while a Previous request is being replayed. `ChangeState` then removes
		/// the top entry instead of pushing the current one, and the flag is reset afterwards.
		/// </summary>
		private bool _previousTrigger;
		private BaseView _currentView;
		private ChangeViewSignal _currentSignal;

		public States CurrentState => _currentSignal.State;
		public StaticCanvas StaticCanvas => _staticCanvas;
		public UiCanvas UiCanvas => _uiCanvas;

		[Inject]
		public ViewController(SignalBus signalBus, States initialState, DiContainer container, UiCanvas uiCanvas, StaticCanvas staticCanvas, List<BaseView> views, ICoroutineController coroutineController) {
			_signalBus = signalBus;
			_coroutineController = coroutineController;

			// Seeding the current signal means `CurrentState` is defined before any change. The
			// first view is created without `ChangeState`, so the history starts empty.
			_currentSignal = new ChangeViewSignal(initialState, null, true);

			_states = new List<ChangeViewSignal>();

			_uiCanvas = uiCanvas;
			_staticCanvas = staticCanvas;

			_views = views;

			_signalBus.Subscribe<ChangeViewSignal>(ChangeView);
			_signalBus.Subscribe<States>(ChangeState);

			_container = container;

			CreateView(initialState);
		}

		/// <summary>
		/// This handler is subscribed to plain `States` signals, but it only logs an error and
		/// changes no state.
		/// </summary>
		private void ChangeState(States state) {
			Debug.LogError("ViewController -> ChangeState");
		}

		private void CreateView(ChangeViewSignal changeViewParams) {
			BaseView viewPrefab = _views.FirstOrDefault(v => v != null && v.State == changeViewParams.State);

			// A state with no matching prefab produces a localized notice popup. The current view
			// and the history stay as they were.
			if (viewPrefab == null) {
				string errorMessageTemplate = ScriptLocalization.Errors.view_missing;

				LocalizationManager.ApplyLocalizationParams(ref errorMessageTemplate, new Dictionary<string, object>() { { "STRING", changeViewParams.State.ToString() } });

				_signalBus.Fire(new NoticePopup.Signal(errorMessageTemplate));

				return;
			}

			var view = _container.InstantiatePrefab(viewPrefab?.gameObject, _uiCanvas.transform).GetComponent<BaseView>();

			if (view.LoadingUsesRequests) {
				_coroutineController.RunCoroutine(SwapView(view, changeViewParams));
				return;
			}

			// Being the first sibling draws the new view beneath the canvas's other children.
			view.transform.SetAsFirstSibling();

			_currentView?.Dispose();

			_currentView = view;
			_currentView.Load(changeViewParams.Data);

			_signalBus.Fire(_currentView?.HeaderValue);
			_currentView?.gameObject.SetActive(true);
		}

		private IEnumerator<float> SwapView(BaseView view, ChangeViewSignal changeViewParams) {
			ShowLoadingPanel(changeViewParams.State);
			CheckUnloadHangarScene(changeViewParams.State);

			// The loop ends when the view reports it has loaded or after about one second of frame
			// time, which is roughly 60 frames at 60 fps. The swap goes ahead either way.
			float timeout = 1f;

			view.transform.SetAsFirstSibling();
			view?.Load(changeViewParams.Data);

			CanvasGroup canvasGroup = view.gameObject.AddComponent<CanvasGroup>();
			canvasGroup.alpha = 0;

			view?.gameObject.SetActive(true);

			_signalBus.Fire(new Blocker.Signal(Blocker.Source.Device, Blocker.Status.Loading, GetType().Name, false, true));

			while (!view.IsLoadingCompleted && timeout > 0f) {
				timeout -= Time.deltaTime;
				yield return Timing.WaitForOneFrame;
			}

			yield return Timing.WaitForOneFrame;

			_currentView?.Dispose();
			_currentView = view;

			_signalBus.Fire(new LoadingPanel.Signal(false));
			_signalBus.Fire(_currentView?.HeaderValue);

			// Removing the zero-alpha group makes the new view visible again only after the old
			// view has been disposed and the header sent.
			UnityEngine.Object.DestroyImmediate(canvasGroup);

			_signalBus.Fire(new Blocker.Signal(Blocker.Source.Device, Blocker.Status.Complete, GetType().Name, false, true));
		}

		private void ChangeState(ChangeViewSignal param) {
			States targetState = param.State;

			if (targetState == CurrentState)
				return;

			// Going back with an empty history does nothing.
			if (targetState == States.Previous && _states.Count <= 0)
				return;

			switch (targetState) {
				case States.Previous:
					_previousTrigger = true;

					// The replayed signal goes through `ChangeView` and back into this method. For
					// example, after Lounge to Hangar to Equipment the stack is [Lounge, Hangar].
					// Going back replays Hangar, pops it to leave [Lounge], and makes Hangar
					// current.
					ChangeView(_states.Last());

					return;
				case States.Lounge:
				case States.Login:
					_states.Clear();
					break;
			}

			if (!_previousTrigger) {
				// An existing entry for the target state is removed before the current signal is
				// pushed. This keeps each state in the stack at most once and cuts loops such as A
				// to B to A.
				var anState = _states.FirstOrDefault(s => s.State == param.State);
				if (anState != null)
					_states.Remove(anState);

				_states.Add(_currentSignal);
			} else {
				if (_states.Count > 0)
					_states.RemoveAt(_states.Count - 1);
			}

			_previousTrigger = false;

			_currentSignal = param;
		}

		public void ChangeView(ChangeViewSignal changeViewParams) {
			if (changeViewParams.State == States.Previous) {
				ChangeState(changeViewParams);

				return;
			}

			// A request for the view already shown is dropped. The flag is also reset, so that a
			// pending back request cannot affect the next change.
			if (_currentView != null && _currentView.State == changeViewParams.State) {
				_previousTrigger = false;
				return;
			}

			// If verification returns true, the current view has taken over the transition, and
			// the callback runs `ChangeState` and `CreateView` only when it passes true. `Force`
			// skips this check.
			if (_currentView != null && !changeViewParams.Force &&
				_currentView.CheckForVerification((continueToNextState) => {
					if (!continueToNextState) {
						_previousTrigger = false;
						return;
					}

					ChangeState(changeViewParams);
					CreateView(changeViewParams);
				})) {
				return;
			}

			ChangeState(changeViewParams);
			CreateView(changeViewParams);
		}

		private void ShowLoadingPanel(States state) {
			// Only these target states show the loading panel. The swap coroutine hides it
			// unconditionally when it finishes.
			switch (state) {
				case States.Lounge:
				case States.Source:
				case States.Formation:
				case States.Salary:
				case States.Hangar:
				case States.Equipment:
					_signalBus.Fire(new LoadingPanel.Signal(true));
					break;
			}
		}

		private void CheckUnloadHangarScene(States state) {
			var anHangarSceneHandle = SceneManager.GetSceneByBuildIndex((int)BuildSettings.HangarScene);

			if (!anHangarSceneHandle.isLoaded)
				return;

			// The hangar scene stays loaded for Lounge and Equipment. For any other state, the
			// first `HangarController` found is cleaned up before the scene is unloaded by its
			// build index.
			if (state != States.Lounge && state != States.Equipment) {
				//find objects to unload
				var anObjects = anHangarSceneHandle.GetRootGameObjects();

				foreach (var anObject in anObjects) {
					var aHangarController = anObject.gameObject.GetComponentInChildren<HangarController>();

					if (aHangarController != null) {
						aHangarController.Cleanup();
						break;
					}
				}

				SceneManager.UnloadSceneAsync((int)BuildSettings.HangarScene);
			}
		}
	}
}
