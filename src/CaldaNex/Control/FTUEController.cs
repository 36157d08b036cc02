/*
 * Runs a first-time tutorial and per-view help popups. The tutorial walks the groups in
 * `TutorialOrder` and the steps inside each group. A `TutorialSignal` matching the current step's
 * activation trigger shows that step's dialogue. The completion trigger, or the `Skip` hook, calls
 * `MoveToNextStep`, which advances and checkpoints. Progress lives in the keychain under
 * "tutorial_in_progress": a group name, or "-1" for start from the beginning. Help popups are
 * built from localization terms under `Help/FTUE/{state}`. Each term's last path segment is named
 * "<index>_<type>", and its images are prefetched one frame after construction. Views whose popup
 * has been shown are saved to `PlayerPrefs`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSG.iOSKeychain;
using CaldaNex.Components.SlideShow;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.FTUE;
using CaldaNex.UI.Popup;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class FTUEController : IFTUEController
    {
        public event EventHandler<ETutorialState> OnChangedTutorialStep;

        /// <summary>
        /// PlayerPrefs key holding the comma-separated integer values of every `States` whose help
        /// popup has been shown.
        /// </summary>
        private const string TutorialsSeen = "TutorialsSeen";

        private readonly SignalBus _signalBus;
        private readonly IDownloadController _downloadController;
        private readonly ICoroutineController _coroutineController;
        private readonly ILocalizationController _localizationController;
        private readonly ICharacterController _characterController;

        private TutorialOrder _tutorialOrder;
        /// <summary>
        /// Starts empty so `HasShownFTUE` returns false for every view when nothing has been saved
        /// yet.
        /// </summary>
        private List<int> _viewsSeen = new List<int>();
        /// <summary>
        /// Nullable so the keychain is read only on first access; after that only the private
        /// setter changes it.
        /// </summary>
        private bool? _tutorialInProgress;
        /// <summary>
        /// Index into `_tutorialOrder.Steps` (the groups). `_currentTutorialStepIndex` indexes the
        /// chosen group's own `Steps` and is reset to -1 because `GetNextStep` pre-increments it.
        /// </summary>
        private int _currentTutorialOrderIndex;
        private int _currentTutorialStepIndex;
        private TutorialStepData _currentStep;
        /// <summary>
        /// Becomes true once the activation trigger arrives; a completion trigger is ignored until
        /// then.
        /// </summary>
        private bool _currentStepActivated;
        /// <summary>
        /// Name of the group last written to the keychain, so the same value is not rewritten on
        /// every checkpoint.
        /// </summary>
        private string _lastSavedStep;

        private States _state;
        private ETutorialState _tutorialState;

        public bool TutorialIsInProgress
        {
            get
            {
                if (!_tutorialInProgress.HasValue)
                {
                    // Any non-blank value counts as in progress, including the "-1" written on
                    // account creation.
                    _tutorialInProgress = !string.IsNullOrWhiteSpace(Keychain.GetValue("tutorial_in_progress"));
                }

                return _tutorialInProgress.Value;
            }
            private set { _tutorialInProgress = value; }
        }

        public States CurrentViewState
        {
            get { return _currentStep == null || !TutorialIsInProgress ? States.None : _currentStep.State; }
        }

        public ETutorialState TutorialState
        {
            get { return _tutorialState; }
        }

        /// <summary>
        /// Copied from `AllowAutomatedViewControl` of the last activating or completing signal;
        /// while true, `MoveToNextStep` fires no `ChangeViewSignal`.
        /// </summary>
        public bool AutomatedControl { get; private set; }

        [Inject]
        public FTUEController(SignalBus signalBus, IDownloadController downloadController,
            ICoroutineController coroutineController,
            ILocalizationController localizationController, TutorialOrder tutorialOrder,
            ICharacterController characterController)
        {
            _characterController = characterController;
            _tutorialOrder = tutorialOrder;
            _coroutineController = coroutineController;
            _localizationController = localizationController;
            _downloadController = downloadController;

            if (PlayerPrefs.HasKey(TutorialsSeen))
            {
                // Example: a saved "3,7" becomes [3, 7]; `int.Parse` throws if any entry is not an
                // integer.
                _viewsSeen = PlayerPrefs.GetString(TutorialsSeen).Split(',').Select(int.Parse).ToList();
            }

            // Image prefetch is deferred to the next frame through the coroutine controller.
            _coroutineController.RunNextFrame(GetFTUEImages);

            _signalBus = signalBus;
            _signalBus.Subscribe<ViewChangedSignal>(OnViewChanged);
            _signalBus.Subscribe<TutorialSignal>(OnTutorialSignalReceived);
            _signalBus.Subscribe<TutorialAccountCreationStartTutorial>(OnAccountCreation);
        }

        private void OnAccountCreation(TutorialAccountCreationStartTutorial obj)
        {
            // "-1" marks the tutorial as running with no saved group, which `StartTutorial` treats
            // as starting from the first group.
            Keychain.SetValue("tutorial_in_progress", "-1");
            TutorialIsInProgress = true;
        }

        private void GetFTUEImages()
        {
            _coroutineController.RunCoroutine(GetAllFTUEImages());
        }

        private void OnViewChanged(ViewChangedSignal obj)
        {
            _state = obj.State;
            // Cached slides belong to one view, so they are dropped on every view change and the
            // next popup rebuilds them.
            _currentSlides.Clear();
        }

        /// <summary>
        /// Slides for the most recently built popup, one entry per slide index.
        /// </summary>
        private List<Slide.Data> _currentSlides = new List<Slide.Data>();

        private IEnumerator<float> GetAllFTUEImages()
        {
            foreach (States state in Enum.GetValues(typeof(States)))
            {
                // Requests only the "img" terms and discards each result, so the images are
                // fetched before any popup asks for them.
                string[] terms = _localizationController.GetTermsList($"Help/FTUE/{state}").ToArray();
                if (terms.Length == 0)
                {
                    continue;
                }

                for (int i = 0; i < terms.Length; i++)
                {
                    // Example: a term ending in "2_img" gives index 2 and type "img".
                    var termSplit = terms[i].Split('/').LastOrDefault().Split('_');
                    int index = int.Parse(termSplit[0]);
                    var typeOfSlide = termSplit[1];

                    if (typeOfSlide == "img")
                    {
                        _downloadController.GetImage(new Uri(_localizationController.GetTranslation(terms[i])),
                            x => { });
                    }
                }

                // Yields once after each state that has terms, spreading the requests over frames.
                yield return 0;
            }
        }

        public bool ShowViewPopup(States state)
        {
            // Returns true as soon as terms exist, even if the popup is later dropped for lacking
            // text; the popup is built asynchronously.
            string[] terms = _localizationController.GetTermsList($"Help/FTUE/{state}").ToArray();
            if (terms.Length == 0)
            {
                return false;
            }

            _coroutineController.RunCoroutine(GetViewPopupData(state, terms));

            return true;
        }

        public bool HasShownFTUE(States state)
        {
            // A view counts as seen only after its popup has actually been fired.
            return _viewsSeen.Any(x => x == (int) state);
        }

        private IEnumerator<float> GetViewPopupData(States state, string[] terms, bool showPopup = true)
        {
            int images = 0;

            // Rebuilds when the cache is empty or holds slides from another state; on reuse
            // `images` stays 0, so no waiting happens below.
            if (_currentSlides.Count == 0 || _currentSlides.Any(x => x.State != state))
            {
                _currentSlides.Clear();
                for (int i = 0; i < terms.Length; i++)
                {
                    var termSplit = terms[i].Split('/').LastOrDefault().Split('_');
                    int index = int.Parse(termSplit[0]);
                    var type = termSplit[1];

                    // Terms sharing an index merge into one slide; for example, "1_title" and
                    // "1_img" fill the same `Slide.Data`.
                    var currentSlide = _currentSlides.FirstOrDefault(x => x.Index == index);
                    if (currentSlide == null)
                    {
                        currentSlide = new Slide.Data
                        {
                            Index = index
                        };

                        _currentSlides.Add(currentSlide);
                    }

                    currentSlide.State = state;

                    if (type == "img")
                    {
                        // The sprite is filled in later by the download callback in `GetSprite`.
                        GetSprite(_localizationController.GetTranslation(terms[i]), currentSlide);
                        images++;
                    }
                    else if (type == "title")
                    {
                        currentSlide.Title = _localizationController.GetTranslation(terms[i]);
                    }
                    else if (type == "sub")
                    {
                        currentSlide.SubLine = _localizationController.GetTranslation(terms[i]);
                    }
                }
            }

            // No popup is shown when every slide lacks both a title and a subline.
            if (!_currentSlides.Any() || _currentSlides.TrueForAll(x =>
                (string.IsNullOrWhiteSpace(x.Title) && string.IsNullOrWhiteSpace(x.SubLine))))
            {
                yield break;
            }

            // Waits a frame at a time until as many slides have sprites as "img" terms were
            // requested.
            while (_currentSlides.Count(x => x.Sprite != null) < images)
            {
                yield return 0;
            }
            
            if (!showPopup)
            {
                yield break;
            }
            
            // Slides are sent ordered by their index, whatever the order of the terms.
            _signalBus.TryFire(new Presentation.Data(_currentSlides.OrderBy(x => x.Index).ToList()));

            if (_viewsSeen.Contains((int) state))
            {
                yield break;
            }

            // Only the first display of a view is recorded and saved.
            _viewsSeen.Add((int) state);
            SaveSeenStates();
        }

        private void SaveSeenStates()
        {
            // Writes the same comma-separated format the constructor parses.
            PlayerPrefs.SetString(TutorialsSeen, string.Join(",", _viewsSeen.Select(x => x.ToString())));
            PlayerPrefs.Save();
        }

        public void GetSprite(string url, Slide.Data slide)
        {
            _downloadController.GetImage(new Uri(url), x => { slide.Sprite = x; });
        }

        /// <summary>
        /// Saves a resume point in the keychain. The checkpoint name comes from the group at
        /// `_currentTutorialOrderIndex`, or from the next group when the current step has
        /// `saveStepToNextFeature`. Example: in group 2 with that flag set, it saves
        /// `Steps[3].name`, so a resume starts after group 2.
        /// </summary>
        private void TutorialCheckPoint()
        {
            if (!TutorialIsInProgress)
            {
                return;
            }

            var currentStep =
                _currentStep
                    ? _currentStep.saveStepToNextFeature
                        ? _currentTutorialOrderIndex + 1
                        : _currentTutorialOrderIndex
                    : _currentTutorialOrderIndex;

            if (_lastSavedStep != _tutorialOrder.Steps[currentStep].name)
            {
                Keychain.SetValue("tutorial_in_progress", _tutorialOrder.Steps[currentStep].name);
                _lastSavedStep = _tutorialOrder.Steps[currentStep].name;
            }
        }

        public void SkipTutorial()
        {
            // Asks for confirmation; `ConfirmSkipTutorial` is bound to the button labelled with
            // `ButtonTextId.Yes`, and the other button does nothing.
            NoticeButtonData yesButton = new NoticeButtonData(() => { }, ButtonTextId.No);
            NoticeButtonData noButton = new NoticeButtonData(ConfirmSkipTutorial, ButtonTextId.Yes);

            _signalBus.Fire(new NoticePopup.Signal(ScriptLocalization.Notices.questionTutorialSkip, yesButton, noButton,
                () => { }));
        }

        private void ConfirmSkipTutorial()
        {
            // Clears progress both in memory and in the keychain, so `TutorialIsInProgress` stays
            // false until a new start.
            TutorialIsInProgress = false;
            Keychain.DeleteValue("tutorial_in_progress");

            // If an "AccountWithoutName" keychain value exists, fires `TutorialSkip` and opens the
            // name popup.
            if (!string.IsNullOrWhiteSpace(Keychain.GetValue("AccountWithoutName")))
            {
                _signalBus.Fire(new TutorialSkip());
                SetNamePopup.Factory.Create();
            }

            if (_currentStep)
            {
                // Fires the current step's completion-side trigger so listeners react as if it
                // finished, and undoes any time freeze.
                _signalBus.Fire(new TutorialSignal(_currentStep.OnCompletionTrigger));
                Time.timeScale = 1;
            }

            // An empty dialogue list closes any open tutorial dialogue.
            _signalBus.Fire(new DialoguePopup.Signal(new List<DialoguePopup.Signal.Payload>()));
        }


        /// <summary>
        /// Advances to the next step. When a group has no steps left, it moves on to the next group
        /// recursively. Running past the last group ends the tutorial through
        /// `ConfirmSkipTutorial`.
        /// </summary>
        private void MoveToNextStep()
        {
            if (!TutorialIsInProgress)
            {
                return;
            }

            if (_tutorialOrder.Steps.Length <= _currentTutorialOrderIndex)
            {
                ConfirmSkipTutorial();
                return;
            }

            if (_tutorialOrder.Steps[_currentTutorialOrderIndex].savePosition)
            {
                TutorialCheckPoint();
            }

            _tutorialState = _tutorialOrder.Steps[_currentTutorialOrderIndex].Step;

            // True only for a group's first step (the previous lookup returned null) or at the
            // very start; only then is the step's view forced open.
            var currentStepWasNull = _currentStep == null;
            _currentStep = GetNextStep();

            if (_currentStep != null)
            {
                if (_currentStep.saveStepToNextFeature)
                {
                    TutorialCheckPoint();
                }

                if (currentStepWasNull && !AutomatedControl)
                {
                    if (!_currentStep.DontForceLoadState)
                    {
                        _signalBus.Fire(new ChangeViewSignal(_currentStep.State, _currentStep,
                            _currentStep.State != _state));
                    }
                }

                // The new step now waits for its own activation trigger.
                _currentStepActivated = false;

                OnChangedTutorialStep?.Invoke(this, _tutorialOrder.Steps[_currentTutorialOrderIndex].Step);

                return;
            }

            // Group exhausted: move to the next group's first step.
            _currentTutorialOrderIndex++;
            _currentTutorialStepIndex = -1;
            MoveToNextStep();
        }

        private TutorialStepData GetNextStep()
        {
            // Pre-increments, then returns null once the index passes the end of the group's
            // `Steps`.
            _currentTutorialStepIndex++;
            if (_tutorialOrder.Steps[_currentTutorialOrderIndex].Steps.Length <= _currentTutorialStepIndex)
            {
                return null;
            }

            return _tutorialOrder.Steps[_currentTutorialOrderIndex].Steps[_currentTutorialStepIndex];
        }

        private void OnTutorialSignalReceived(TutorialSignal signal)
        {
            if (!TutorialIsInProgress)
            {
                return;
            }

            // With no active step, the only action is to close the dialogue.
            if (_currentStep == null)
            {
                _signalBus.Fire(new DialoguePopup.Signal(new List<DialoguePopup.Signal.Payload>()));
                return;
            }

            // Activation happens once per step; repeats of the trigger are ignored while
            // activated.
            if (signal.Trigger == _currentStep.TriggerToActivate && !_currentStepActivated)
            {
                AutomatedControl = signal.AllowAutomatedViewControl;
                _currentStepActivated = true;

                
                // `FreezeTime` pauses the game until the step completes, which resets the time
                // scale to 1.
                Time.timeScale = _currentStep.FreezeTime ? 0 : 1;

                _signalBus.Fire(new DialoguePopup.Signal(_currentStep.Dialogue.ToList()));
                _signalBus.Fire(new TutorialSignal(_currentStep.OnActivationTrigger));

                OnChangedTutorialStep?.Invoke(this, _tutorialOrder.Steps[_currentTutorialOrderIndex].Step);
                return;
            }

            // The `Skip` hook completes the current step even if it was never activated.
            if ((signal.Trigger == _currentStep.CompletionTrigger && _currentStepActivated) ||
                signal.Trigger == TutorialHooks.Skip)
            {
                AutomatedControl = signal.AllowAutomatedViewControl;

                // Captured before `MoveToNextStep` replaces `_currentStep`, and fired afterwards.
                // A next step whose activation trigger equals this trigger can therefore be
                // activated by it.
                var previousActivation = _currentStep.OnCompletionTrigger;

                _signalBus.Fire(new DialoguePopup.Signal(new List<DialoguePopup.Signal.Payload>()));

                Time.timeScale = 1;
                MoveToNextStep();

                _signalBus.Fire(new TutorialSignal(previousActivation));
                // The entry MoveToNextStep moved to; after the final entry the index is past the
                // end and the last entry's state is kept.
                OnChangedTutorialStep?.Invoke(this, _tutorialState);
            }
        }

        public void ShowMyHelp()
        {
        }

        public void StartTutorial()
        {
            // A saved group name resumes that group; a blank value or "-1" starts from the first
            // group.
            var tutorialString = Keychain.GetValue("tutorial_in_progress");
            if (!string.IsNullOrWhiteSpace(tutorialString) && tutorialString != "-1")
            {
                ContinueTutorial();
                return;
            }

            TutorialIsInProgress = true;
            _currentTutorialOrderIndex = 0;
            _currentTutorialStepIndex = -1;
            MoveToNextStep();
        }

        public void ContinueTutorial()
        {
            // Nothing saved means the tutorial is treated as finished.
            if (string.IsNullOrWhiteSpace(Keychain.GetValue("tutorial_in_progress")))
            {
                ConfirmSkipTutorial();
                return;
            }

            var tutorialString = Keychain.GetValue("tutorial_in_progress");
            if (!string.IsNullOrWhiteSpace(tutorialString))
            {
                _currentTutorialOrderIndex = 0;
                // Linear search for the group whose name matches the saved checkpoint.
                while (_currentTutorialOrderIndex < _tutorialOrder.Steps.Length)
                {
                    if (_tutorialOrder.Steps[_currentTutorialOrderIndex].name == tutorialString)
                    {
                        TutorialIsInProgress = true;
                        _currentTutorialStepIndex = -1;
                        MoveToNextStep();
                        return;
                    }

                    _currentTutorialOrderIndex++;
                }
            }

            // When the saved name matches no group, progress resets to "-1" and the tutorial
            // restarts. `StartTutorial` does not come back here because it excludes "-1".
            Keychain.SetValue("tutorial_in_progress", "-1");
            StartTutorial();
        }
    }

    /// <summary>
    /// Signal types with no payload; subscribers react to the type alone.
    /// </summary>
    public class TutorialAccountCreationStartTutorial
    {
    }

    public class TutorialSkip
    {
    }
}
