/*
 * Keeps the client's player state in step with the server by requesting a full player-state sync
 * from GameSparks at each instance reset. Two triggers start the request: a server script message
 * announcing the reset time, and the character controller's countdown to reset dropping below
 * zero. Both triggers are ignored until the account controller reports it is initialized. A
 * successful response is sent on to the character, mission and cloud-sync controllers, and the new
 * seconds-to-reset value goes back to the character controller, restarting the countdown that
 * triggers the next sync.
 */
using CaldaNex.Data;
using CaldaNex.Data.Characters;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using GameSparks.Api.Messages;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class PlayerStateSyncController : IPlayerStateSyncController
    {
        private readonly GamesparksController _gamesparksController;
        private readonly ICharacterController _characterController;
        private readonly IMissionController _missionController;
        private readonly IAccountManagementController _accountManagementController;
        private readonly ICloudSyncController _cloudSyncController;

        private readonly SignalBus _signalBus;

        [Inject]
        public PlayerStateSyncController(GamesparksController gamesparksController, ICharacterController characterController,
            IMissionController missionController, IAccountManagementController accountManagementController, ICloudSyncController cloudSyncController,
            SignalBus signalBus)
        {
            _signalBus = signalBus;
            _gamesparksController = gamesparksController;
            _characterController = characterController;
            _missionController = missionController;
            _accountManagementController = accountManagementController;
            _cloudSyncController = cloudSyncController;

            // Both subscriptions are made in the constructor, so a sync can start as soon as this
            // object exists.
            ScriptMessage_instanceResetTime.Listener += OnInstanceResetTimeMessageReceived;
            characterController.OnSecondsToInstanceResetChanged += CharacterController_OnSecondsToInstanceResetChanged;
        }

        private void CharacterController_OnSecondsToInstanceResetChanged(object sender, double value)
        {
            // Only a negative remaining time counts as expired; zero does not start a sync.
            if (value < 0)
            {
                OnTimerComplete();
            }
        }

        private void OnInstanceResetTimeMessageReceived(ScriptMessage_instanceResetTime message)
        {
            if (_accountManagementController.IsInitialized)
            {
                _gamesparksController.SyncPlayerState(OnSyncPlayerStateResponseReceived, OnError);
            }
        }

        private void OnTimerComplete()
        {
            if (_accountManagementController.IsInitialized)
            {
                _gamesparksController.SyncPlayerState(OnSyncPlayerStateResponseReceived, OnError);
            }
        }

        private void OnSyncPlayerStateResponseReceived(SyncPlayerStateResponse response)
        {
            _characterController.SyncCharacterData(response.CharacterData);
            _missionController.SyncDailyTasks(response.DailyTasks);
            _missionController.SyncGeneralTasks(response.GeneralTasksData.GeneralTasks);
            _missionController.SyncDailyChallenges(response.DailyChallenges);
            _cloudSyncController.SyncLogList(response.MetaList);
            // Handing the new reset time back restarts the countdown watched by
            // CharacterController_OnSecondsToInstanceResetChanged.
            _characterController.SetSecondsToInstanceReset(response.SecondsToInstanceReset);

            // Feature settings are optional in the response and are broadcast as a signal only
            // when present.
            if (response.FeatureSettings != null)
            {
                _signalBus.Fire(response.FeatureSettings);
            }
        }

        private void OnError(GSError error)
        {
            Debug.LogError(error);
        }
    }
}
