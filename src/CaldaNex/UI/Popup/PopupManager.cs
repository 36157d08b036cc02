/*
 * Shows popups of one type one at a time. Each incoming signal is queued, and a popup is created
 * from the queue only when none is current or when the current one reports that it was disposed. A
 * view change asks the current popup to dispose itself.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex.Data.Signals;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace CaldaNex.UI.Popup
{
    public abstract class PopupManager<TSignal, TPopup, TFactory> where TPopup : BasePopup where TFactory : PlaceholderFactory<TSignal, TPopup>
    {
        #region properties
        private readonly SignalBus _signalBus;
        private readonly TFactory _factory;
        private readonly Queue<TSignal> _signalQueue;
        private readonly Transform _parent;

        private BasePopup _object;
        #endregion properties

        #region constructor
        public PopupManager(SignalBus signalBus, TFactory factory, Transform parent)
        {
            _signalBus = signalBus;
            _factory = factory;
            _parent = parent;

            _signalQueue = new Queue<TSignal>();

            _signalBus.Subscribe<TSignal>(OnSignalReceived);
            _signalBus.Subscribe<ViewChangedSignal>(OnViewChangedSignalReceived);
        }
        #endregion constructor

        #region methods
        /// <summary>
        /// Creates at most one popup per call, taken from the front of the queue; with an empty
        /// queue nothing happens.
        /// </summary>
        public void HandleDispose()
        {
            if (_signalQueue.Count > 0)
            {
                Create(_signalQueue.Dequeue());
            }
        }

        private void Create(TSignal signal)
        {
            // The parent is set with worldPositionStays false, so the popup keeps its own layout
            // values relative to the parent.
            _object = _factory.Create(signal);
            _object.transform.SetParent(_parent, false);
        }
        #endregion methods

        #region signal handling

        private void OnSignalReceived(TSignal signal)
        {
            _signalQueue.Enqueue(signal);

            // This uses Unity's overloaded null check, so a destroyed popup counts as absent and
            // the new signal is shown at once.
            if (_object != null)
            {
                return;
            }

            HandleDispose();
        }

        private void OnViewChangedSignalReceived(ViewChangedSignal signal)
        {
            if (_object != null)
            {
                _object.Dispose();
            }
        }
        #endregion signal handling
    }
}
