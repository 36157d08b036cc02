/*
 * Each time this object is disabled, the HeaderValues set in the inspector are fired on the
 * injected SignalBus for subscribers of that signal type.
 */
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    public class ChangeHeaderWhenDisabled : MonoBehaviour
    {
        private SignalBus _signal;
        public HeaderValues HeaderValues;

        [Inject]
        public void Construct(SignalBus signal)
        {
            _signal = signal;
        }

        public void OnDisable()
        {
            _signal.Fire(this.HeaderValues);
        }
    }
}
