/*
 * Counts uncollected missions for one category chosen by _watching in the inspector. The same enum
 * value selects the count returned by Value, the events subscribed in OnInitialize and
 * unsubscribed in OnDispose, and the fetch in CheckData. These four switches must stay in step
 * when a category is added or changed. Every handler ignores its payload and calls CheckValues.
 */
using System.Collections.Generic;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.View.Notices;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Missions
{
    public class UncollectedMissionCounter : NotificationCounter
    {
        /// <summary>
        /// Unity serializes this enum by its numeric value, so reordering members changes which
        /// category existing scene objects pick.
        /// </summary>
        public enum Watching
        {
            Dailies,
            General,
            Challenges,
            AllQuests
        }
        
        private IMissionController _missionController;

        /// <summary>
        /// This must not change between OnInitialize and OnDispose, since OnDispose unsubscribes
        /// according to its current value.
        /// </summary>
        [SerializeField] private Watching _watching;

        public override int Value
        {
            get
            {
                switch (_watching)
                {
                    case Watching.Dailies:
                        // Dailies combines daily tasks with task rewards, for example 2 plus 1
                        // gives 3.
                        return _missionController.CollectibleDailyTasks + _missionController.CollectibleTaskRewards;
                    case Watching.General:
                        return _missionController.CollectibleGeneralTasks;
                    case Watching.Challenges:
                        return _missionController.CollectibleDailyChallenges;
                    case Watching.AllQuests:
                        return _missionController.AllCollectibleQuests;
                    default:
                        // An enum value without a case counts as zero.
                        return 0;
                }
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
            // Dailies needs two events because both task skipping and daily task lists affect its
            // count. Each other category listens to exactly one event.
            switch (_watching)
            {
                case Watching.Dailies:
                    _missionController.OnTaskReceived += _missionController_OnTaskReceived;
                    _missionController.OnDailyTasksReceived += MissionControllerOnOnDailyTasksReceived;
                    break;
                case Watching.General:
                    _missionController.OnGeneralTasksReceived += MissionControllerOnOnGeneralTasksReceived;
                    break;
                case Watching.Challenges:
                    _missionController.OnChallengeReceived += MissionControllerOnOnChallengeReceived;
                    break;
                case Watching.AllQuests:
                    _missionController.OnQuestLinesReceived += MissionController_OnQuestLinesReceived;
                    break;
            }
        }

        protected override void OnDispose()
        {
            // This switch mirrors the one in OnInitialize so each handler added there is removed
            // here.
            switch (_watching)
            {
                case Watching.Dailies:
                    _missionController.OnTaskReceived -= _missionController_OnTaskReceived;
                    _missionController.OnDailyTasksReceived -= MissionControllerOnOnDailyTasksReceived;
                    break;
                case Watching.General:
                    _missionController.OnGeneralTasksReceived -= MissionControllerOnOnGeneralTasksReceived;
                    break;
                case Watching.Challenges:
                    _missionController.OnChallengeReceived -= MissionControllerOnOnChallengeReceived;
                    break;
                case Watching.AllQuests:
                    _missionController.OnQuestLinesReceived -= MissionController_OnQuestLinesReceived;
                    break;                
            }
        }

        /// <summary>
        /// Fetches only the category being watched, for example GetQuestLines for AllQuests.
        /// </summary>
        protected override void CheckData()
        {
            switch (_watching)
            {
                case Watching.Dailies:
                    _missionController.GetDailyTasks();
                    break;
                case Watching.General:
                    _missionController.GetGeneralTasks();
                    break;
                case Watching.Challenges:
                    _missionController.GetChallenges();
                    break;
                case Watching.AllQuests:
                    _missionController.GetQuestLines();
                    break;                
            }
        }

        /// <summary>
        /// Each of these five handlers discards its event data and recounts.
        /// </summary>
        private void MissionControllerOnOnChallengeReceived(object sender, DailyChallenges[] e)
        {
            CheckValues();
        }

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

        private void MissionController_OnQuestLinesReceived(object sender, List<QuestLineData> e)
        {
            CheckValues();
        }
    }
}
