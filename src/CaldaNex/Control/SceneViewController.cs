/*
 * Drives navigation between screen scenes. A ChangeViewSignal passes ChangeView's guards, then
 * ChangeState updates the back-history and current signal, and CreateView loads the target scene
 * additively while coroutines track its percent progress. When Unity reports a loaded scene named
 * after a States value, the handler finds its BaseView, shows the loading panel and may unload the
 * hangar scene. It then swaps views either at once or through SwapView, which waits for the view's
 * requests. _sceneChanging is set before a load and cleared once the new view takes over, so
 * requests arriving in between are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using CaldaNex.Data.Signals;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using static CaldaNex.UI.Popup.Blocker;
using CaldaNex.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace CaldaNex.Control
{
	public class SceneViewController : IViewController, IStateMachineController
	{
		private readonly IFTUEController _ftueController;
		private readonly SignalBus _signalBus;
		private readonly DiContainer _container;
		/// <summary>
		/// Back-history of signals for States.Previous; the last entry is the screen to return to.
		/// </summary>
		private readonly List<ChangeViewSignal> _states;
		private readonly UiCanvas _uiCanvas;
		private readonly StaticCanvas _staticCanvas;
		private readonly ICoroutineController _coroutineController;
		/// <summary>
		/// Set before a scene load starts and cleared when the loaded view is taken over or
		/// rejected; while true, ChangeView ignores every request.
		/// </summary>
		private bool _sceneChanging;
		/// <summary>
		/// Marks that the pending ChangeState comes from a Previous request, so history is popped
		/// instead of pushed.
		/// </summary>
		private bool _previousTrigger;
		private BaseView _currentView;
		private ChangeViewSignal _currentSignal;
		private ELoadingMode _loadingMode;
		private Camera _mainCamera;

		/// <summary>
		/// ChangeState replaces _currentSignal before the scene loads, so during loading this
		/// already reports the target state.
		/// </summary>
		public States CurrentState => _currentSignal.State;
		public StaticCanvas StaticCanvas => _staticCanvas;
		public UiCanvas UiCanvas => _uiCanvas;

		enum ELoadingMode { Before, After }


		public List<AsyncOperation> loadingOperations = new List<AsyncOperation>();
		/// <summary>
		/// Per-scene progress in percent (0 to 100), keyed by scene name; entries exist only while
		/// that scene's load is running.
		/// </summary>
		public Dictionary<string, float> loadingProgress = new Dictionary<string, float>();
		public float totalProgress;
		public States stateToLoad;
		public LoadingTransitionType loadType;


		[Inject]
		public SceneViewController(SignalBus signalBus, States initialState, DiContainer container, UiCanvas uiCanvas, StaticCanvas staticCanvas, ICoroutineController coroutineController, IFTUEController ftueController)
		{
			_ftueController = ftueController;
			_signalBus = signalBus;
			_coroutineController = coroutineController;
			_currentSignal = new ChangeViewSignal(initialState, null, true);
			_states = new List<ChangeViewSignal>();
			_uiCanvas = uiCanvas;
			_staticCanvas = staticCanvas;
			_signalBus.Subscribe<ChangeViewSignal>(ChangeView);
			_signalBus.Subscribe<States>(ChangeState);
			_container = container;
			CreateView(initialState);
			// Everything after the async load continues from this callback.
			SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
			_mainCamera = Camera.main;
		}

		private void ChangeState(States state)
		{
		}

		private void CreateView(ChangeViewSignal changeViewParams)
		{
			AsyncOperation loadOperation = SceneManager.LoadSceneAsync(changeViewParams.State.ToString(), LoadSceneMode.Additive);
			CoroutineController coroutineController = _coroutineController as CoroutineController;
			if (_coroutineController != null)
			{
				if (coroutineController.gameObject.activeInHierarchy)
				{
					_coroutineController.RunCoroutine(TrackLoadingProgress(loadOperation, changeViewParams.State.ToString()));
					// Starts the averaging loop only when the map holds exactly one entry, so a
					// second overlapping load does not start a second loop.
					if (loadingProgress.Count == 1) { _coroutineController.RunCoroutine(CalculateTotalLoadingProgress()); }
				}
			}
		}

		private IEnumerator TrackLoadingProgress(AsyncOperation asyncOp, string sceneName)
		{
			loadingOperations.Add(asyncOp);
			loadingProgress.Add(sceneName, asyncOp.progress);

			while (!asyncOp.isDone)
			{
				// Unity's load progress stops at 0.9 until activation, so dividing by 0.9 maps it
				// to 0 to 100, e.g. 0.45 gives 50.
				float progress = Mathf.Clamp01(asyncOp.progress / 0.9f) * 100;
				loadingProgress[sceneName] = progress;
				yield return new WaitForEndOfFrame();
			}
			loadingOperations.Remove(asyncOp);
			loadingProgress.Remove(sceneName);
		}

		private IEnumerator CalculateTotalLoadingProgress()
		{
			while (loadingOperations.Count > 0)
			{
				Dictionary<string, float>.Enumerator enumerator = loadingProgress.GetEnumerator();
				float _totalProgress = 0;
				while (enumerator.MoveNext()) { _totalProgress += enumerator.Current.Value; }
				// Average over running loads: two scenes at 40 and 80 give 60. The loop ends once
				// every tracker has removed its operation.
				totalProgress = _totalProgress / loadingOperations.Count;
				yield return new WaitForEndOfFrame();
			}
		}


		private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
		{
			FusionButton.SetBlock(true);
			// Only scenes named after a States value are treated as views; any other scene just
			// releases the button block.
			var res = Enum.GetNames(typeof(States)).Any(x => x.Equals(scene.name));
			if (!res)
			{
				_sceneChanging = false;
				FusionButton.SetBlock(false);
				return;
			}

			// Takes the BaseView from the first root object that has one, searching inactive
			// children too, because the view may start disabled.
			BaseView newView = scene
				.GetRootGameObjects()
				.Where(x => x.GetComponentInChildren<BaseView>(true) != null)
				.Select(x => x.GetComponentInChildren<BaseView>(true))
				.FirstOrDefault();
			if (newView == null)
			{
				Debug.LogWarning($"{scene.name} view not found.");
				_sceneChanging = false;
				FusionButton.SetBlock(false);
				return;
			}

			// _currentSignal already holds the target state here, because ChangeView calls
			// ChangeState before CreateView.
			ShowLoadingPanel(_currentSignal.State);
			CheckUnloadHangarScene(_currentSignal.State);

			if (newView.LoadingUsesRequests)
			{
				_coroutineController.RunCoroutine(SwapView(newView, _currentSignal));
			}

			else
			{
				// Views without request loading swap at once: the old view is disposed and its
				// scene unloaded by state name before the new one is activated.
				if (_currentView != null) {
					 _currentView?.Dispose();
					 SceneManager.UnloadSceneAsync(_currentView?.State.ToString());
				}
				_currentView = newView;
				_sceneChanging = false;
				_currentView?.Load(_currentSignal.Data);
				_signalBus.Fire(_currentView?.HeaderValue);
				_currentView.gameObject.SetActive(true);
				ToggleMainCamera(_currentSignal.State);
				_signalBus.Fire(new ViewChangedSignal(CurrentState));
				FusionButton.SetBlock(false);
			}
		}

		private IEnumerator<float> SwapView(BaseView view, ChangeViewSignal changeViewParams)
		{
			Resources.UnloadUnusedAssets();
			FusionButton.SetBlock(true);

			float timeout = 1;
			// Placed behind existing siblings and hidden with alpha 0, so the old view stays
			// visible while the new one loads.
			view.transform.SetAsFirstSibling();

			_sceneChanging = false;
			view.Load(changeViewParams.Data);
			CanvasGroup canvasGroup = view.gameObject.AddComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			view.gameObject.SetActive(true);
			_signalBus.Fire(new Signal(Source.Device, Status.Loading, this.GetType().Name));

			// Waits for the view's requests but gives up after about one second of frame time,
			// then swaps even if loading is incomplete.
			while (!view.IsLoadingCompleted && timeout > 0)
			{
				timeout -= Time.deltaTime;
				yield return Timing.WaitForOneFrame;
			}
			BaseView oldView = _currentView;
			_currentView = view;

			// The modes differ only in order: Before hides the panel and fires the header before
			// unloading the old view, and After unloads first.
			switch (_loadingMode)
			{
				case ELoadingMode.Before:
					_signalBus.Fire( new LoadingPanel.Signal(false));
					_signalBus.Fire(_currentView?.HeaderValue);
					if (oldView != null) { 
						oldView?.Dispose();
						SceneManager.UnloadSceneAsync(oldView?.State.ToString());
						oldView = null;
						Resources.UnloadUnusedAssets();
					}
					break;
				case ELoadingMode.After:
					if (oldView != null)
					{
						oldView?.Dispose();
						SceneManager.UnloadSceneAsync(oldView?.State.ToString());
						oldView = null;
						Resources.UnloadUnusedAssets();
					}
					_signalBus.Fire( new LoadingPanel.Signal(false));
					_signalBus.Fire(_currentView?.HeaderValue);
					break;
			}


			_signalBus.Fire(new ViewChangedSignal(CurrentState));
			canvasGroup.alpha = 1;
			// The CanvasGroup was only added for this hiding, so it is removed after alpha is
			// restored.
			UnityEngine.Object.DestroyImmediate(canvasGroup);
			_signalBus.Fire(new Signal(Source.Device, Status.Complete, this.GetType().Name));
			FusionButton.SetBlock(false);

			Resources.UnloadUnusedAssets();
		}

		private void ChangeState(ChangeViewSignal param)
		{
			States state = param.State;

			// Requests for the current state do nothing, and Previous with empty history is
			// ignored.
			if (state == CurrentState) { return; }
			if (state == States.Previous && _states.Count <= 0) { return; }
			switch (state)
			{
				case States.Previous:
					_previousTrigger = true;
					// Re-enters ChangeView with the remembered signal. That call reaches
					// ChangeState again with _previousTrigger set and pops the entry.
					ChangeView(_states.Last());
					return;
				case States.Source:
				// Source and Battle only switch the camera and current signal, without loading a
				// scene through CreateView or touching history.
				case States.Battle:
					ToggleMainCamera(state);
					_currentSignal = param;
					return;
				case States.Lounge:
				case States.GeneralTasks:
					// Lounge and GeneralTasks act as roots, so the back-history restarts from
					// them.
					_states.Clear();
					break;
			}

			if (!_previousTrigger)
			{
				// Drops an older entry for the target state so it never appears twice. Example:
				// Lounge to Equipment to Formation leaves [Lounge, Equipment]; Previous then
				// returns to Equipment and leaves [Lounge].
				ChangeViewSignal presentState = _states.FirstOrDefault(s => s.State == param.State);
				if (presentState != null) { _states.Remove(presentState); }
				_states.Add(_currentSignal);
			}
			else
			{
				if (_states.Count > 0) { _states.RemoveAt(_states.Count - 1); }
			}
			_previousTrigger = false;
			_currentSignal = param;
		}

		public void ChangeView(ChangeViewSignal changeViewParams)
		{
			if (_sceneChanging) { return; }
			// While the FTUE controls input and expects a specific view, only requests for that
			// view go through.
			if (!_ftueController.AutomatedControl && _ftueController.CurrentViewState != changeViewParams.State && _ftueController.CurrentViewState != States.None) { return; }
			if (changeViewParams.State == States.Previous)
			{
				ChangeState(changeViewParams);
				return;
			}
			if (_currentView != null && _currentView.State == changeViewParams.State) { _previousTrigger = false; return; }

			if (_currentView != null && !changeViewParams.Force)
			{
				// When verification is pending it returns true, and the callback later either
				// cancels the change or continues with the same steps as below.
				bool waitForVerification = _currentView.CheckForVerification(continueToNextState =>
				{
					if (!continueToNextState)
					{
						_previousTrigger = false;
						_sceneChanging = false;
						return;
					}
					_sceneChanging = true;
					ChangeState(changeViewParams);
					CreateView(changeViewParams);
				});
				if (waitForVerification) { return; }
			}

			_sceneChanging = true;
			ChangeState(changeViewParams);
			CreateView(changeViewParams);
		}

		private void ShowLoadingPanel(States state) {
			// The last history entry is usually the view being left, so moving from Lounge to
			// Dailies or GeneralTasks also shows the panel.
			if (_states.Count > 0 && _states.Last().State == States.Lounge) {
				if (state == States.Dailies || state == States.GeneralTasks) {
					_signalBus.Fire(new LoadingPanel.Signal(true));
					return;
				}
			}

			switch (state)
			{
				case States.Lounge:
					_signalBus.Fire(new LoadingPanel.Signal(true));
					break;

				case States.Arena:
					_signalBus.Fire(new LoadingPanel.Signal(true));
					break;

				case States.Source:
				case States.Equipment:
					_signalBus.Fire(new LoadingPanel.Signal(true));
					break;

				case States.Formation:
					_signalBus.Fire(new LoadingPanel.Signal(false));
					break;

				case States.Salary:
					_signalBus.Fire(new LoadingPanel.Signal(true));
					break;
				case States.Loading:
					_signalBus.Fire(new LoadingPanel.Signal(false));
					break;
			}
		}

		private void ToggleMainCamera(States state) {
			switch (state)
			{
				case States.Lounge:
				case States.BattleLoadingData:
				case States.Equipment:
				case States.TroopManagement:
					_mainCamera.gameObject.SetActive(false);
					break;
				default:
					_mainCamera.gameObject.SetActive(true);
					break;
			}
		}

		private void CheckUnloadHangarScene(States state) {
			Scene scene = SceneManager.GetSceneByBuildIndex(UnityConstants.Scenes.HangarScene);
			if (!scene.isLoaded) return;
			// The hangar scene is kept only for Lounge and Equipment. Otherwise the first
			// HangarController found is cleaned up before the scene is unloaded.
			if (state != States.Lounge && state != States.Equipment)
			{
				foreach (var item in scene.GetRootGameObjects())
				{
					var hangarController = item.gameObject.GetComponentInChildren<HangarController>();
					if (hangarController == null) continue;
					hangarController.Cleanup();
					break;
				}
				SceneManager.UnloadSceneAsync(UnityConstants.Scenes.HangarScene);
			}
		}

	}
}
