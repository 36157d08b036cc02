/*
 * Shows or hides an assigned debug console object in response to a global static event. Any code
 * calling DebugConsoleEventManager.TriggerDebugConsoleStateChanged passes a bool that this
 * component applies to the object. The component survives scene loads and subscribes in Awake.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    public class DebugConsoleStateSetter : MonoBehaviour
    {
        [SerializeField] private GameObject _debugConsoleGameObject;

        private ILogController _logController;
        private SignalBus _signalBus;

        [Inject]
        public void Construct(ILogController logController, SignalBus signalBus)
        {
            _logController = logController;
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            DebugConsoleEventManager.OnDebugConsoleStateChanged += SetState;
        }

        private void SetState(bool state)
        {
            if (_debugConsoleGameObject != null)
            {
                _debugConsoleGameObject.SetActive(state);
            }
        }
    }

    public static class DebugConsoleEventManager
    {
        public static System.Action<bool> OnDebugConsoleStateChanged;

        public static void TriggerDebugConsoleStateChanged(bool state)
        {
            // With no subscribers, the call does nothing.
            OnDebugConsoleStateChanged?.Invoke(state);
        }
    }
}
