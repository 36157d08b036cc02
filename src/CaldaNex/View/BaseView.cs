/*
 * Base class for screens: it holds the state the screen stands for, the header settings it asks
 * for and its loading flags, and offers hooks for subclasses to override. Load runs OnLoad with
 * the given parameters, destroys the debug objects and then activates the view. Dispose runs
 * OnDispose and then destroys the view. CheckForVerification calls ShowVerification only when a
 * subclass turns on WaitForVerification, and tells the caller whether it did.
 */
using System;
using CaldaNex;
using CaldaNex.Data.Signals;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace CaldaNex.View
{
    public class BaseView : MonoBehaviour
    {
        [BoxGroup("Base View")]
        public States State;

        [BoxGroup("Base View")]
        public HeaderValues HeaderValue;

        [BoxGroup("Base View")]
        public bool LoadingUsesRequests;

        [BoxGroup("Base View")]
        public bool HideFTUE;

        [UnityEngine.SerializeField] [BoxGroup("Debug")]
        private GameObject[] DebugObjects;

        protected virtual bool WaitForVerification => false;
        public bool IsLoadingCompleted { get; protected set; }

        private SignalBus _signalBus;

        [Inject]
        protected void Construct(SignalBus signalBus)
        {
            _signalBus = signalBus;
        }

        public bool CheckForVerification(Action<bool> changeState)
        {
            if (WaitForVerification)
            {
                ShowVerification(changeState);
            }
            return WaitForVerification;
        }

        public void Load(params object[] parameters)
        {
            OnLoad(parameters);
            if (DebugObjects != null)
            {
                for (int i = 0; i < DebugObjects.Length; i++)
                {
                    Destroy(DebugObjects[i]);
                }
                // Setting the array to null makes later ShowDebug and HideDebug calls return early
                // instead of touching destroyed objects.
                DebugObjects = null;
            }
            // Activation comes after OnLoad, so subclasses set up while the view is still
            // inactive.
            gameObject.SetActive(true);
        }

        public void Dispose()
        {
            OnDispose();
            Destroy(gameObject);
        }
        protected virtual void OnLoad(params object[] parameters)
        {
        }

        protected virtual void OnDispose()
        {
        }

        protected virtual void ShowVerification(Action<bool> changeState)
        {
        }

        public void ShowDebug()
        {
            if (DebugObjects == null)
            {
                return;
            }
            foreach (var obj in DebugObjects)
            {
                obj.SetActive(true);
            }
        }

        public void HideDebug()
        {
            if (DebugObjects == null)
            {
                return;
            }
            foreach (var obj in DebugObjects)
            {
                obj.SetActive(false);
            }
        }
    }
}
