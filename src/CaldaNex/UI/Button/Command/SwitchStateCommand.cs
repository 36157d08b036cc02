/*
 * Fires a view-change signal for the state chosen in the Inspector; the SignalBus is injected by
 * Zenject and Switch is the method the inherited click event calls.
 */
namespace CaldaNex.UI.Button.Command
{
    using UnityEngine;
    using Zenject;
    
    using Data.Signals;

    public class SwitchStateCommand : ButtonCommand
    {
        [SerializeField] private States _targetState;

        private SignalBus _changeStateSignal;

        [Inject]
        public void Construct(SignalBus changeStateSignal)
        {
            _changeStateSignal = changeStateSignal;
        }

        public void Switch()
        {
            // The serialized States value is converted to a ChangeViewSignal by the cast before
            // firing.
            _changeStateSignal.Fire((ChangeViewSignal)_targetState);
        }
    }
}
