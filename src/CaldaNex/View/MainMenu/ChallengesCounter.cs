/*
 * Counts collectible daily challenges for a notification badge. OnInitialize reads the count once
 * and then again each time the mission controller reports challenges. CheckData asks the
 * controller to fetch challenges.
 */
using CaldaNex.View.Notices;
using CaldaNex.Interfaces;
using CaldaNex.Data.Missions;
using Zenject;
 
namespace CaldaNex.View.MainMenu
{
    public class ChallengesCounter : NotificationCounter
    {
        private IMissionController _missionController;

        public override int Value
        {
            get
            {
                return _missionController.CollectibleDailyChallenges;
            }
        }

        [Inject]
        public void Construct(IMissionController missionController)
        {
            _missionController = missionController;
        }

        protected override void OnInitialize()
        {
            CheckValues();
            // The subscription follows the first check, and OnDispose removes this same handler.
            _missionController.OnChallengeReceived += MissionControllerOnOnChallengeReceived;
        }

        protected override void OnDispose()
        {
            _missionController.OnChallengeReceived -= MissionControllerOnOnChallengeReceived;
        }

        protected override void CheckData()
        {
            _missionController.GetChallenges();
        }

        /// <summary>
        /// The challenge array is ignored; the count is read again through Value.
        /// </summary>
        private void MissionControllerOnOnChallengeReceived(object sender, DailyChallenges[] e)
        {
            CheckValues();
        }
    }
}
