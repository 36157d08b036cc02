using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.OutOfDate
{
    /// <summary>
    /// Checks the client version against the sign-in reply: an outdated client shows the out-of-date
    /// panel; otherwise the cloud data versions are synced and the package check follows.
    /// </summary>
    public class UpdateClientView : BaseView
    {
        [SerializeField]
        private GameObject _outOfDatePanel;

        private IUpdateClientController _updateClientController;
        private ICloudSyncController _cloudSyncController;
        private SignalBus _signalBus;
        private CustomAuthenticationResponse _authData;

        [Inject]
        public void Construct(IUpdateClientController updateClientController, ICloudSyncController cloudSyncController, SignalBus signalBus)
        {
            _updateClientController = updateClientController;
            _cloudSyncController = cloudSyncController;
            _signalBus = signalBus;
        }

        protected override void OnLoad(params object[] parameters)
        {
            _authData = (CustomAuthenticationResponse)parameters[0];
            _outOfDatePanel.SetActive(false);
        }

        /// <summary>The check, and the change of view it leads to, run once the view has been shown.</summary>
        private void Start()
        {
            _updateClientController.CheckClientVersion(OnVersionChecked, _authData);
        }

        private void OnVersionChecked(UpdateClientData data)
        {
            if (!data.IsLatestVersion)
            {
                _outOfDatePanel.SetActive(true);
                return;
            }
            _cloudSyncController.SyncLogList(data.CloudSyncVersions);
            _signalBus.Fire(new ChangeViewSignal(States.UpdatePackages, _authData));
        }
    }
}
