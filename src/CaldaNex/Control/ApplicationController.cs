/*
 * Handles app-wide events: a logged exception sends the player to a recovery view, a low-memory
 * warning logs counts of loaded objects and unloads unused assets, and the screen is kept from
 * sleeping.
 */
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class ApplicationController : IApplicationController
    {
        private readonly DiContainer _container;

        [Inject]
        public ApplicationController(DiContainer container)
        {
            _container = container;

            Application.logMessageReceived += Application_LogMessageReceived;
            Application.lowMemory += Application_LowMemory;

            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// Only Exception logs act. The controllers are resolved from the container at each call,
        /// not in the constructor. A player with a loaded account instance goes to AccountLoadData,
        /// unless already in the Lounge or AccountLoadData. A player without one goes to
        /// Authentication, unless already there.
        /// </summary>
        private void Application_LogMessageReceived(string condition, string stacktrace, LogType type)
        {
            if (type != LogType.Exception)
            {
                return;
            }

            var vController = _container.Resolve<IViewController>();
            var sController = _container.Resolve<IStateMachineController>();
            if (_container.Resolve<IAccountManagementController>().Account?.CurrentInstance != null)
            {
                if (sController.CurrentState == States.Lounge ||
                    sController.CurrentState == States.AccountLoadData)
                {
                    return; // Error while in the Lounge,nothing to do here.
                }

                vController.ChangeView(new ChangeViewSignal(States.AccountLoadData, null, true));
            }
            else
            {
                if (sController.CurrentState == States.Authentication)
                {
                    return;
                }

                vController.ChangeView(new ChangeViewSignal(States.Authentication, null, true));
            }
        }

        private void Application_LowMemory()
        {
            // The counts are logged before the unload so they show what was loaded when the
            // warning arrived. FindObjectsOfTypeAll includes inactive objects and assets.
            Debug.Log("All " + Resources.FindObjectsOfTypeAll<Object>().Length);
            Debug.Log("Textures " + Resources.FindObjectsOfTypeAll<Texture>().Length);
            Debug.Log("AudioClips " + Resources.FindObjectsOfTypeAll<AudioClip>().Length);
            Debug.Log("Meshes " + Resources.FindObjectsOfTypeAll<Mesh>().Length);
            Debug.Log("Materials " + Resources.FindObjectsOfTypeAll<Material>().Length);
            Debug.Log("GameObjects " + Resources.FindObjectsOfTypeAll<GameObject>().Length);
            Debug.Log("Components " + Resources.FindObjectsOfTypeAll<Component>().Length);

            Resources.UnloadUnusedAssets();
        }
    }
}
