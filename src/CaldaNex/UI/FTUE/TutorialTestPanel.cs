/*
 * Debug panel that shows the last tutorial signal's trigger and whether a tutorial is in progress,
 * refreshed whenever the tutorial step changes. Initialize subscribes to the controller event and
 * the SignalBus, and Dispose removes both, so the two calls must be paired. Skip fires a
 * TutorialSignal with the Skip hook.
 */
namespace CaldaNex.UI.FTUE
{
    using System;
    using TMPro;
    using UnityEngine;
    using Zenject;

    using Data.FTUE;
    using Interfaces;

    public class TutorialTestPanel : MonoBehaviour, IInitializable, IDisposable
    {
        private SignalBus _signalBus;
        private IFTUEController _ftueController;

        [SerializeField] private TextMeshProUGUI _inProgress;
        [SerializeField] private TextMeshProUGUI _lastSignal;

        [Inject]
        public void Construct(SignalBus signalBus, IFTUEController ftueController)
        {
            _signalBus = signalBus;
            _ftueController = ftueController;
        }

        public void Initialize()
        {
            _ftueController.OnChangedTutorialStep += FtueControllerOnOnChangedTutorialStep;
            _signalBus.Subscribe<TutorialSignal>(OnTutorialSignalSent);
        }

        public void Dispose()
        {
            _ftueController.OnChangedTutorialStep -= FtueControllerOnOnChangedTutorialStep;
            _signalBus.Unsubscribe<TutorialSignal>(OnTutorialSignalSent);
        }

        public void Skip() => _signalBus.Fire(new TutorialSignal(TutorialHooks.Skip, false));

        private void OnTutorialSignalSent(TutorialSignal obj)
        {
            _lastSignal.text = obj.Trigger.ToString();
        }

        /// <summary>
        /// The new step passed in is ignored; the label reflects only the controller's in-progress
        /// flag.
        /// </summary>
        private void FtueControllerOnOnChangedTutorialStep(object sender, Control.ETutorialState e)
        {
            _inProgress.text = $"Tutorial in progress: {_ftueController.TutorialIsInProgress}";
        }
    }
}
