/*
 * Shows details for a server whenever ServerInfoPopup.Signal fires. It activates itself and binds
 * the segment name, the account's character on that instance, the country, the player counts and
 * the creation date into a localized text. It subscribes in Construct and unsubscribes in
 * OnDestroy, so it keeps listening while inactive and can reopen itself.
 */
using System.Linq;
using CaldaNex.Data.Servers;
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Character
{
    using TMP = TMPro;

    public class ServerInfoPopup : MonoBehaviour
    {
        private IAccountManagementController _accountManagementController;
        private SignalBus _signalBus;

        [SerializeField] private Localize _info;

        /// <summary>
        /// Fired by ServerCard.Select. CharacterView and the server cards receive the same signal.
        /// </summary>
        public class Signal
        {
            public readonly ServerInfo ServerInfo;

            public Signal(ServerInfo serverInfo)
            {
                ServerInfo = serverInfo;
            }
        }

        [Inject]
        public void Construct(SignalBus signalBus, IAccountManagementController accountManagementController)
        {
            _signalBus = signalBus;
            _accountManagementController = accountManagementController;
            _signalBus.Subscribe<Signal>(OnServerCardClicked);
        }

        public void OnDestroy()
        {
            _signalBus.Unsubscribe<Signal>(OnServerCardClicked);
        }

        private void OnServerCardClicked(Signal signal)
        {
            // Unity's overloaded null check, which is true once the object has been destroyed.
            if (gameObject == null) return;

            gameObject.SetActive(true);

            // Stays empty when the account has no character on the signalled server.
            var name = string.Empty;

            var serverInfo = signal.ServerInfo;
            if (_accountManagementController.Account?.PlayerInstances != null)
            {
                // When no key matches, FirstOrDefault gives a default pair whose Value is null, so
                // the null check below keeps the name empty.
                var overview = _accountManagementController.Account.PlayerInstances.FirstOrDefault(x => x.Key == serverInfo.InstanceId);
                if (overview.Value != null)
                {
                    name = overview.Value.DisplayName;
                }
            }

            // Each placeholder in the localized text gets a value. The counts become the nominator
            // and denominator of the population shown.
            _info
                .BindString("SEGMENT", serverInfo.DisplayName)
                .BindString("NAME", name)
                .BindString("COUNTRY", serverInfo.Country)
                .BindString("AMOUNT_NOMINATOR", serverInfo.CurrentPlayers.ToString())
                .BindString("AMOUNT_DENOMINATOR", serverInfo.MaxPlayers.ToString())
                .BindString("DATE_SHORT", serverInfo.CreationDate.ToDateTime().ToString("dd-MM-yy"));
        }
    }
}
