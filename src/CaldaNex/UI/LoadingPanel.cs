/*
 * Shows or hides its own GameObject when a LoadingPanel.Signal arrives on the signal bus. It
 * subscribes in Initialize and unsubscribes in Dispose, through Zenject's IInitializable and
 * IDisposable hooks. Because the subscription does not depend on OnEnable, a hidden panel still
 * hears the signal that shows it again.
 */
using System;
using Zenject;
using UnityEngine;

namespace CaldaNex.UI
{
    public class LoadingPanel : MonoBehaviour, IInitializable, IDisposable
    {
        public class Signal
        {
            /// <summary>
            /// True shows the panel, false hides it.
            /// </summary>
            public bool State { get; private set; }

            public Signal(bool state)
            {
                State = state;
            }
        }

        [SerializeField]
        private RectTransform _rectTransform;

        private SignalBus _signalBus;

        [Inject]
        public void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public void Initialize()
        {
            _signalBus.Subscribe<Signal>(OnSignalReceived);
        }

        public void Dispose()
        {
            // TryUnsubscribe does not throw if Initialize never subscribed.
            _signalBus.TryUnsubscribe<Signal>(OnSignalReceived);
        }

        private void OnSignalReceived(Signal signal)
        {
            gameObject.SetActive(signal.State);

            if (signal.State)
            {
                // Moving to the last sibling draws the panel above its siblings in the UI. The
                // null check lets the panel work without a RectTransform assigned.
                _rectTransform?.SetAsLastSibling();
            }
        }
    }
}
