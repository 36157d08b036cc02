/*
 * Opens help for the current state machine state when the button is clicked. The FTUE controller
 * gets the first chance to show its own popup for that state. Only if it declines are a headline
 * and message looked up under keys built from the state's name. They are shown in a notice popup
 * by firing a signal on the signal bus.
 */
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using UnityEngine.Events;
using Zenject;

namespace CaldaNex.UI
{
    public class HelpButton : UnityEngine.MonoBehaviour
    {
        private ILocalizationController _localizationController;
        private IStateMachineController _stateMachineController;

        private SignalBus _signalBus;

        private IFTUEController _ftueController;

        [Inject]
        public void Construct(
            ILocalizationController localizationController,
            IStateMachineController stateMachineController,
            SignalBus signalBus,
            IFTUEController ftueController)
        {
            _ftueController = ftueController;

            _signalBus = signalBus;
            _localizationController = localizationController;
            _stateMachineController = stateMachineController;
        }

        public void OnClicked()
        {
            var currentState = _stateMachineController.CurrentState;

            // A true result means the FTUE popup was shown, so no generic help popup is opened on
            // top of it.
            if (_ftueController.ShowViewPopup(currentState))
                return;

            // The OK button and the popup's close callback do nothing here.
            NoticeButtonData data = NoticeButtonData.Factory.WithoutIconBlueSetup(ButtonTextId.Ok, () => { });
            // Keys are "Help/Headline/" and "Help/Message/" followed by the state's string form,
            // so each state needs its own pair of translations.
            string headline = _localizationController.GetTranslation($"Help/Headline/{currentState}");
            string description = _localizationController.GetTranslation($"Help/Message/{currentState}");

            _signalBus.Fire(new NoticePopup.Signal(headline, description, data, () => { }));
        }
    }
}
