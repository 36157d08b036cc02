/*
 * Counts everything collectible across challenges, daily tasks, general tasks and task rewards for
 * one combined badge. Four mission controller events trigger a recount, and OnDispose removes the
 * same four. CheckData requests both tasks and challenges.
 */
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.View.Notices;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.MainMenu
{
    public class CombinedTasksChallengesCounter : NotificationCounter
    {
        private IMissionController _missionController;

        public override int Value
        {
            get
            {
                // All four counts are summed, for example 2 challenges, 1 daily task, 0 general
                // tasks and 3 rewards give 6.
                return _missionController.CollectibleDailyChallenges + 
                       _missionController.CollectibleDailyTasks + 
                       _missionController.CollectibleGeneralTasks +
                       _missionController.CollectibleTaskRewards;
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
            // Each of the four events leads to the same CheckValues call, so any one arriving
            // refreshes the whole sum.
            _missionController.OnTaskReceived += _missionController_OnTaskReceived;
            _missionController.OnDailyTasksReceived += MissionControllerOnOnDailyTasksReceived;
            _missionController.OnGeneralTasksReceived += MissionControllerOnOnGeneralTasksReceived;
            _missionController.OnChallengeReceived += MissionControllerOnOnChallengeReceived;
        }

        protected override void OnDispose()
        {
            _missionController.OnTaskReceived -= _missionController_OnTaskReceived;
            _missionController.OnDailyTasksReceived -= MissionControllerOnOnDailyTasksReceived;
            _missionController.OnGeneralTasksReceived -= MissionControllerOnOnGeneralTasksReceived;
            _missionController.OnChallengeReceived -= MissionControllerOnOnChallengeReceived;
        }

        protected override void CheckData()
        {
            // Two fetches are requested, one for tasks and one for challenges, which together feed
            // the four counts.
            _missionController.GetTasks(false);
            _missionController.GetChallenges();
        }

        private void MissionControllerOnOnChallengeReceived(object sender, DailyChallenges[] e)
        {
            CheckValues();
        }

        /// <summary>
        /// None of the handlers use their payload; each re-reads the totals through Value.
        /// </summary>
        private void MissionControllerOnOnGeneralTasksReceived(object sender, TaskCollection taskCollection)
        {
            CheckValues();
        }

        private void MissionControllerOnOnDailyTasksReceived(object sender, TasksDetails tasksDetails)
        {
            CheckValues();
        }

        private void _missionController_OnTaskReceived(object sender, SkipDailyTaskResponse e)
        {
            CheckValues();
        }
    }
}
