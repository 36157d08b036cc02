/*
 * When the object's collider is clicked and released over it, fires a signal that switches the
 * view to the Top25 state.
 */
using CaldaNex.Data.Signals;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
    public class ParallaxArenaAction : MonoBehaviour
    {
        private SignalBus _signalBus;
        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }
        
        private void OnMouseUpAsButton()
        {
            _signalBus.Fire(new ChangeViewSignal(States.Top25));
        }
    }
}
