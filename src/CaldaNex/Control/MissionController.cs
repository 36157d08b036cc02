/*
 * Keeps a client-side cache of daily tasks, general tasks, daily challenges and quest lines, and
 * republishes every change through C# events so views can redraw. Public calls only send requests
 * through the GameSparks-backed controller. The private callbacks write each response into the
 * cached fields and then raise the matching event. Signal-bus and script-message handlers patch
 * the same cached objects in place from local progress, balance and registration events. The
 * counting properties read those caches, so they return zero until data has arrived, and only the
 * task callbacks set or clear the IsInitializing/IsInitialized flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaNex.Data;
using CaldaNex.Data.Common;
using CaldaNex.Data.DataBase;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Quests;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using Sirenix.Utilities;
using UnityEngine;
using Zenject;

namespace CaldaNex.Control
{
    public class MissionController : IMissionController, IGSInitialize
    {
        /// <summary>
        /// Quest line id that OnGetQuestLinesReceived moves to the front of QuestLines while the
        /// tutorial is in progress.
        /// </summary>
        private const int TUTORIAL_QUEST_ID = 50;
        /// <summary>
        /// Task id of the tutorial general task; once it is collected, RemoveTutorialFromGeneral
        /// drops it from every general task collection stored here.
        /// </summary>
        private const int TUTORIAL_TASK_ID = 9999;

        /// <summary>
        /// Daily and general task events fire from many paths (fetch, sync, local progress,
        /// collect, skip, auto-complete), usually with the same cached instance, so subscribers
        /// should redraw from the argument each time rather than expect a new object.
        /// </summary>
        public event EventHandler<CollectDailyTaskRewardsResponse> OnTaskRewardsReceived;
        public event EventHandler<SkipDailyTaskResponse> OnTaskReceived;
        public event EventHandler<TasksDetails> OnDailyTasksReceived;
        public event EventHandler<TaskCollection> OnGeneralTasksReceived;
        public event EventHandler<AutocompleteDailyTaskResponse> OnAutoCompleteReceived;
        public event EventHandler<DailyChallenges[]> OnChallengeReceived;
        public event EventHandler<List<QuestLineData>> OnQuestLinesReceived;

        private readonly SignalBus _signalBus;
        private readonly IDatabaseController _databaseController;
        private readonly IAssetController _assetController;
        private readonly ICharacterController _characterController;
        private readonly IBattleController _battleController;
        private readonly IFTUEController _ftueController;
        private readonly ICloudSyncController _cloudSyncController;
        private readonly RewardService _rewardService;
        private readonly GamesparksController _gamesparksController;
        private readonly IInventoryController _inventoryController;

        private bool _registeredSignals;

        /// <summary>
        /// After ProcessDailyChallengesLinking runs, this holds today's entry first, then the
        /// following days, then older entries; without a current-date entry it is the server array
        /// unchanged.
        /// </summary>
        private DailyChallenges[] _dailyChallenges;
        private TaskCollection _generalTaskDetails;
        private TasksDetails _currentDailyTasksDetails;
        private int _creditCount;

        /// <summary>
        /// Counts daily tasks flagged Complete, collected or not; CollectibleTaskRewards uses it as
        /// the threshold for progression rewards.
        /// </summary>
        private int CompletedTasks => _currentDailyTasksDetails?.DailyTasks?.Count(x => x.Value.Complete) ?? 0;
        public int CollectibleDailyTasks => _currentDailyTasksDetails?.DailyTasks?.Count(x => x.Value.Complete && !x.Value.Collected) ?? 0;
        /// <summary>
        /// Progression rewards are keyed by numeric strings; a reward counts when it is uncollected
        /// and its key is at most CompletedTasks, e.g. with 3 completed tasks the uncollected keys
        /// "1", "2" and "3" count but "5" does not.
        /// </summary>
        public int CollectibleTaskRewards => _currentDailyTasksDetails?.DailyRewards?.rewards?.Count(x =>
        {
            // A key that does not parse leaves val at 0, so such a reward counts as soon as it is
            // uncollected.
            int.TryParse(x.Key, out int val);
            return !x.Value.IsCollected && val <= CompletedTasks;
        }) ?? 0;
        public int CollectibleGeneralTasks => _generalTaskDetails?.Values?.Count(x => x != null && x.Complete && !x.Collected) ?? 0;
        /// <summary>
        /// Each current-date entry adds one no matter how many of its challenges are ready, so with
        /// a single current day this is 0 or 1.
        /// </summary>
        public int CollectibleDailyChallenges => _dailyChallenges?
            .Count(x => x?.isCurrentDate == true && x.challenges.Any(y => y.isComplete && !y.isCollected)) ?? 0;

        /// <summary>
        /// Counts quests that are both open and complete across every cached line;
        /// GetCollectibleQuests applies the same filter to one line.
        /// </summary>
        public int AllCollectibleQuests
        {
            get
            {
                int collectible = 0;
                if (QuestLines == null)
                    return 0;
                foreach (QuestLineData questLine in QuestLines)
                {
                    if (questLine.QuestCollection == null)
                        continue;

                    foreach (QuestData quest in questLine.QuestCollection.Values)
                    {
                        if (!quest.IsOpen || !quest.IsComplete)
                            continue;

                        collectible++;
                    }
                }
                return collectible;
            }
        }
        
        /// <summary>
        /// Null until the first GetQuestLines response, replaced whole by each response, and then
        /// mutated in place by the join, close, unlock and progress handlers.
        /// </summary>
        public List<QuestLineData> QuestLines { get; private set; }

        /// <summary>
        /// Zenject-injected constructor; the signal-bus subscriptions and the static script-message
        /// listeners are attached here rather than in Initialize, so those handlers can run before
        /// any data is fetched and simply return or skip while the caches are null.
        /// </summary>
        [Inject]
        private MissionController(
            SignalBus signalBus,
            IDatabaseController databaseController, 
            IAssetController assetController,
            GamesparksController gamesparksController,
            ICharacterController characterController,
            IBattleController battleController,
            ICloudSyncController cloudSyncController,
            IInventoryController inventoryController,
            IFTUEController ftueController,
            RewardService rewardService)
        {
            _rewardService = rewardService;
            _ftueController = ftueController;
            _battleController = battleController;
            _signalBus = signalBus;
            _assetController = assetController;
            _databaseController = databaseController;
            _gamesparksController = gamesparksController;
            _characterController = characterController;
            _cloudSyncController = cloudSyncController;
            _inventoryController = inventoryController;
            
            _signalBus.Subscribe<MissionProgressChangedSignal>(OnMissionProgressChanged);
            _signalBus.Subscribe<BalanceTransactionSignal>(CheckTasksOnBalanceChanged);
            
            ScriptMessage_playerRegistered.Listener += OnRegisterMessageReceived;
            ScriptMessage_CHALLENGE_COMPLETE.Listener += ProcessChallengeCompleteMessage;
        }

        /// <summary>
        /// The challenge id comes from the message's "challengeID" entry; a missing or non-integer
        /// value is ignored. No event is raised here, so views see the change only on the next
        /// OnChallengeReceived.
        /// </summary>
        private void ProcessChallengeCompleteMessage(ScriptMessage_CHALLENGE_COMPLETE obj)
        {
            obj.Data.BaseData.TryGetValue("challengeID", out object challengeID);
            
            if (!int.TryParse(challengeID?.ToString(), out int id))
            {
                return;
            }
            
            SetDailyChallengeComplete(id);
        }

        #region api actions

        /// <summary>
        /// With useCache, the cached daily tasks (only when there is at least one) and the cached
        /// general tasks are replayed first. A fresh request is always sent afterwards, and its
        /// response raises both events again.
        /// </summary>
        public void GetTasks(bool useCache)
        {
            if (useCache)
            {
                if (_currentDailyTasksDetails?.DailyTasks != null && _currentDailyTasksDetails.DailyTasks.Count > 0)
                {
                    OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
                }

                if (_generalTaskDetails != null)
                {
                    OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
                }
            }

            _gamesparksController.GetTasks(OnTasksResponseReceived, OnGetTasksFailed);
        }

        /// <summary>
        /// Unlike GetTasks, the cached daily tasks are always replayed first when non-empty; there
        /// is no flag to skip that.
        /// </summary>
        public void GetDailyTasks()
        {
            if (_currentDailyTasksDetails?.DailyTasks != null && _currentDailyTasksDetails.DailyTasks.Count > 0)
            {
                OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            }

            _gamesparksController.GetDailyTasks(OnDailyTasksResponseReceived, OnGetDailyTasksFailed);
        }

        public void GetGeneralTasks()
        {
            if (_generalTaskDetails != null)
            {
                OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
            }
            
            _gamesparksController.GetGeneralTasks(OnGeneralTasksResponseReceived, OnGetGeneralTasksFailed);
        }

        /// <summary>
        /// The same call serves daily and general tasks; OnCollectTaskReceived marks the matching
        /// id in both caches because the response does not say which one it came from.
        /// </summary>
        public void CollectTask(int taskId)
        {
            _gamesparksController.CollectDailyTaskReward(OnCollectTaskReceived, OnCollectTaskFailed, taskId);
        }
        
        public void AutoCompleteTask(int taskId)
        {
            _gamesparksController.AutoCompleteMission(OnAutoCompleteTaskReceived, OnAutoCompleteTaskFailed, taskId);
        }

        public void SkipTask(int taskId)
        {
            _gamesparksController.SkipDailyTask(OnSkipTaskReceived, OnSkipTaskFailed, taskId);
        }
        
        /// <summary>
        /// The refresh result itself is ignored and a full daily fetch follows. A failure goes to
        /// the daily failure handler, which clears IsInitialized.
        /// </summary>
        public void RefreshDailies()
        {
            _gamesparksController.RefreshDailyMissions(x => GetDailyTasks(), OnGetDailyTasksFailed);
        }

        public void RefreshProgression()
        {
            // The response takes the same path as GetChallenges; no failure callback is passed.
            _gamesparksController.RefreshChallenges(OnDailyChallengesReceived, null);
        }

        public void CollectProgressRewards(int id)
        {
            _gamesparksController.CollectProgressionRewards(OnCollectProgressionTaskReceived, OnCollectTaskFailed, id);
        }

        public void GetQuestLines()
        {
            _gamesparksController.GetQuestLines(OnGetQuestLinesReceived, OnGetQuestLinesFailed, "includeAll");
        }

        /// <summary>
        /// The callback receives the joined line after the cached entry with the same id has been
        /// replaced.
        /// </summary>
        public void JoinQuestLine(int questLineId, Action<QuestLineData> callback)
        {
            _gamesparksController.JoinQuestLine(questLineId, x => OnJoinQuestLineReceived(x, callback), OnJoinQuestLineFailed);
        }

        /// <summary>
        /// The callback receives the line's new current index from the response, which may be null;
        /// in that case the line is marked completed before the callback runs.
        /// </summary>
        public void CloseQuest(int questLineId, int questId, Action<int?> callback)
        {
            _gamesparksController.CloseQuest(questLineId, questId, x => OnCloseQuestReceived(x, callback, questLineId, questId), OnCloseQuestFailed);
        }

        public void UnlockQuest(int questLineId, int questId, Action<QuestData, int> callback)
        {
            _gamesparksController.UnlockQuest(questLineId, questId, x => OnUnlockQuestReceived(x, callback, questLineId, questId), OnUnlockQuestFailed);
        }

        /// <summary>
        /// Returns true only when every restriction passes; an empty list gives 0 == 0 and
        /// therefore true.
        /// </summary>
        public bool CheckQuestRestrictions(List<RestrictionData> restrictions)
        {
            int valid = 0;
            foreach (RestrictionData restriction in restrictions)
            {
                if (CheckQuestRestriction(restriction))
                {
                    valid ++;
                }
            }

            if (valid == restrictions.Count)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Item restrictions check the first inventory item with the given id. Any restriction type
        /// not listed falls through to false, so CheckQuestRestrictions fails for the whole list
        /// when one is present.
        /// </summary>
        public bool CheckQuestRestriction(RestrictionData restriction)
        {
            switch (restriction)
            {
                case HasItemRestriction item:
                    return _inventoryController.Inventory.Items.FirstOrDefault(x => x.Id == item.ItemId).Count > 0;
                
                case HasBasicItemRestriction item:
                    return _inventoryController.Inventory.Items.FirstOrDefault(x => x.Id == item.ItemId).Count > 0;
                
                case UniqueUnlockedRestriction item:
                    return _inventoryController.Inventory.Items.FirstOrDefault(x => x.Id == item.ItemId).Unlocked == true;
                
                case MinLevelRestriction level:
                    return _characterController.Level >= level.Level;
            }

            return false;
        }

        /// <summary>
        /// Same count as AllCollectibleQuests limited to one line id; an unknown id or unloaded
        /// quest lines give 0.
        /// </summary>
        public int GetCollectibleQuests(int questLineId)
        {
            int collectible = 0;
            if (QuestLines == null)
            {
                return 0;
            }

            foreach (QuestLineData questLine in QuestLines)
            {
                if (questLine.QuestCollection == null || questLine.Id != questLineId)
                    continue;

                foreach (QuestData quest in questLine.QuestCollection.Values)
                {
                    if (!quest.IsOpen || !quest.IsComplete)
                        continue;

                    collectible++;
                }
            }

            return collectible;
        }

        #endregion
        
        #region public action calls

        /// <summary>
        /// Builds localization keys from the task type and id, e.g. task 12 gives "Tasks/12/Title".
        /// The icon is set only when image metadata exists for the task id; otherwise it keeps its
        /// default.
        /// </summary>
        public MissionDossier GetMissionDossier(Task task)
        {
            var dossier = new MissionDossier
            {
                Type = $"Common/TaskType/{task.Type}/Name",
                Description = $"Tasks/{task.TaskId}/Desc",
                DescriptionShort = $"Tasks/{task.TaskId}/Desc_Short",
                Title = $"Tasks/{task.TaskId}/Title"
            };

            var imageMeta = _databaseController.Lookup<MissionImageMeta>(task.TaskId);
            if (imageMeta != null)
            {
                dossier.Icon = _assetController.GetSprite(
                    imageMeta.Identifier,
                    imageMeta.Bundle,
                    imageMeta.SheetName);
            }

            dossier.Collected = task.Collected ? "Common/Button/Collected" : "Common/Button/Collect";

            return dossier;
        }

        /// <summary>
        /// Returns a new list of the line's quests in the dictionary's enumeration order, or an
        /// empty list for an unknown line; QuestLines must already be loaded.
        /// </summary>
        public List<QuestData> GetQuestsOfQuestLine(int questLineId)
        {
            var quests = new List<QuestData>();
            
            var questLine = QuestLines.FirstOrDefault(x => x.Id == questLineId);
            
            if (questLine?.QuestCollection != null)
            {
                foreach (KeyValuePair<string, QuestData> kvp in questLine.QuestCollection)
                {
                    quests.Add(kvp.Value);
                }
            }
            
            return quests;
        }

        /// <summary>
        /// Maps the challenge's DayOfWeek to a localization key; a value outside the seven days
        /// gives an empty string.
        /// </summary>
        public ChallengeDossier GetChallengeDossier(Challenge challenge)
        {
            string day;

            switch (challenge.dayOfWeek)
            {
                case DayOfWeek.Friday: day = "Parameter/Friday_Full";
                    break;
                case DayOfWeek.Monday: day = "Parameter/Monday_Full";
                    break;
                case DayOfWeek.Saturday: day = "Parameter/Saturday_Full";
                    break;
                case DayOfWeek.Sunday: day = "Parameter/Sunday_Full";
                    break;
                case DayOfWeek.Thursday: day = "Parameter/Thursday_Full";
                    break;
                case DayOfWeek.Tuesday: day = "Parameter/Tuesday_Full";
                    break;
                case DayOfWeek.Wednesday: day = "Parameter/Wednesday_Full";
                    break;
                default:
                    day = string.Empty;
                    break;
            }
            
            // The stage, description and requirement keys are all built from the description
            // field; only the subline and title keys use their own fields.
            var dossier = new ChallengeDossier
            {
                Subline = $"Challenges/{challenge.subline}/Subline",
                Description = $"Challenges/{challenge.description}/Desc",
                DescriptionShort = $"Challenges/{challenge.description}/Desc_Short",
                StageHeadline = $"Challenges/{challenge.description}/Stage",
                StageSubline = $"Challenges/{challenge.description}/Stage_Subline",
                StageReqs = $"Challenges/{challenge.description}/Requirements",
                Title = $"Challenges/{challenge.title}/Title",
                Day = day
            };

            var imageMeta = _databaseController.Lookup<MissionImageMeta>(challenge.imageId);
            if (imageMeta != null)
            {
                // Only the current-date challenge gets a sprite; every other day gets null even
                // when image metadata exists.
                dossier.Icon = challenge.isCurrentDate == true ? _assetController.GetSprite(
                    imageMeta.Identifier,
                    imageMeta.Bundle,
                    imageMeta.SheetName) : null;
            }

            dossier.Collected = challenge.isCollected ? "Common/Button/Collected" : "Common/Button/Collect";

            return dossier;
        }

        public void GetChallenges()
        {
            _gamesparksController.GetDailyChallenges(OnDailyChallengesReceived, null);
        }

        /// <summary>
        /// Plain daily challenge: the reservation is stored with no quest line id and
        /// IsQuestChallenge false. No failure callback is passed.
        /// </summary>
        public void InitiateChallenge(int challengeId)
        {
            _gamesparksController.AcceptChallenge(x => OnAcceptChallengeReceived(x, challengeId, false), null, challengeId);
        }

        /// <summary>
        /// Quest variant: sends the quest line, quest and requirement index to the server, and
        /// marks the reservation as a quest challenge carrying the line id.
        /// </summary>
        public void InitiateChallenge(int challengeId, int questLineId, int questId, int requirementIndex)
        {
            _gamesparksController.AcceptChallenge(x => OnAcceptChallengeReceived(x, challengeId, true, questLineId), null, challengeId, questLineId, questId, requirementIndex);
        }

        public void CollectChallengeReward(int taskId)
        {
            _gamesparksController.CollectDailyChallengeReward(OnCollectDailyChallengeRewards, null, taskId);
        }

        #endregion
        
        #region cloud sync

        /// <summary>
        /// Cloud-sync entry that stores general tasks the same way the server callbacks do,
        /// tutorial removal included.
        /// </summary>
        public void SyncGeneralTasks(TaskCollection collection)
        {
            RemoveTutorialFromGeneral(collection);
            _generalTaskDetails = collection;
            OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
        }

        /// <summary>
        /// Only a tutorial task that has already been collected is removed. FirstOrDefault on a
        /// dictionary returns a default pair with a null key when nothing matches, which is why the
        /// key is checked before Remove.
        /// </summary>
        private static void RemoveTutorialFromGeneral(TaskCollection collection)
        {
            var tut = collection
                .FirstOrDefault(x => x.Value.TaskId == TUTORIAL_TASK_ID && x.Value.Collected);

            if (!string.IsNullOrWhiteSpace(tut.Key))
            {
                collection.Remove(tut.Key);
            }
        }

        /// <summary>
        /// Replaces the daily cache as given and raises the event; unlike the fetch callbacks, the
        /// initialization flags are not touched.
        /// </summary>
        public void SyncDailyTasks(TasksDetails details)
        {
            _currentDailyTasksDetails = details;
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
        }

        /// <summary>
        /// Mirrors OnDailyChallengesReceived: without a current-date entry the array is stored as
        /// given; otherwise it is reordered and the day fields are copied onto each challenge.
        /// </summary>
        public void SyncDailyChallenges(DailyChallenges[] challenges)
        {
            _dailyChallenges = challenges;
            DailyChallenges todaysChallenge = challenges.FirstOrDefault(x => x.isCurrentDate == true);
            if (todaysChallenge == null)
            {
                _dailyChallenges = challenges;
                OnChallengeReceived?.Invoke(this, _dailyChallenges);
                
                return;
            }
            
            ProcessDailyChallengesLinking(challenges, todaysChallenge);
            OnChallengeReceived?.Invoke(this, _dailyChallenges);
        }

        #endregion

        #region message processing

        /// <summary>
        /// Marks every open general task that has an OnRegistration objective complete, with
        /// progress set to its requirement. The event is raised whenever the general cache exists,
        /// even if no task changed.
        /// </summary>
        private void OnRegisterMessageReceived(ScriptMessage_playerRegistered obj)
        {
            if (_generalTaskDetails == null)
                return;
            
            for (int i = 0; i < _generalTaskDetails.Count; i++)
            {
                Task task = _generalTaskDetails.Values.ElementAt(i);
                if (task.Complete || task.Collected)
                    continue;
                
                foreach (Objective objective in task.Objectives)
                {
                    if (objective is OnRegistration)
                    {
                        task.Complete = true;
                        task.Progress = task.Requirement;
                        break;
                    }
                }
            }
            
            OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
        }

        /// <summary>
        /// Only positive credit deltas advance daily tasks with an OnPlayerCredit objective;
        /// spending is ignored. For example, with requirement 500 and progress 420, a delta of 100
        /// gives 520, which marks the task complete and clamps progress to 500.
        /// </summary>
        private void CheckTasksOnBalanceChanged(BalanceTransactionSignal eventArgs)
        {
            if (eventArgs.DeltaBalance == null)
            {
                Debug.LogWarning("DeltaBalance is null in CheckTasksOnBalanceChanged");
                return;
            }

            if (eventArgs.DeltaBalance.Credits <= 0)
            {
                Debug.LogWarning("DeltaBalance.Credits is null in CheckTasksOnBalanceChanged");
                return;
            }
            
            if (_currentDailyTasksDetails?.DailyTasks == null)
            {
                Debug.LogWarning("currentDailyTasksDetails?.DailyTasks is null in CheckTasksOnBalanceChanged");
                return;
            }
            
            // daily, not general
            // if we receive balance change events we check if we need to consider it in regards to task requirements
            // e.g. earn X credits -> add credits to progress
            foreach (var task in _currentDailyTasksDetails.DailyTasks.Values)
            {
                if (task?.Objectives == null || task.Collected || task.Complete)
                    continue;
                
                // The break after the first credit objective means a task advances once per signal
                // even if it lists several such objectives.
                foreach (var objective in task.Objectives)
                {
                    if (objective is OnPlayerCredit)
                    {
                        task.Progress += eventArgs.DeltaBalance.Credits;
                        if (task.Progress >= task.Requirement)
                        {
                            task.Complete = true;
                            task.Progress = task.Requirement;
                        }
                        
                        break;
                    }
                }
            }

            if (_currentDailyTasksDetails?.DailyTasks != null)
            {
                OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            }
        }

        /// <summary>
        /// Each of the three caches is patched on its own, and an event is raised only for a cache
        /// where at least one payload id matched a cached entry.
        /// </summary>
        private void OnMissionProgressChanged(MissionProgressChangedSignal payload)
        {
            if (_currentDailyTasksDetails?.DailyTasks != null &&
                CheckForUpdatedTasks(payload.dailyTaskUpdated, _currentDailyTasksDetails.DailyTasks.Values))
            {
                OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            }

            if (_generalTaskDetails != null &&
                CheckForUpdatedTasks(payload.generalTaskUpdated, _generalTaskDetails.Values))
            {
                OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
            }

            if (QuestLines != null &&
                CheckForUpdatedQuests(payload.QuestObjectiveUpdated, QuestLines))
            {
                OnQuestLinesReceived?.Invoke(this, QuestLines);

                // Once any quest matched, a QuestUpdatedSignal is fired for every payload entry,
                // including entries not found in the cache.
                foreach (var modifiedPayload in payload.QuestObjectiveUpdated)
                {
                    _signalBus.Fire(new QuestUpdatedSignal(modifiedPayload.QuestLineId, modifiedPayload.QuestId,
                        modifiedPayload.Progress, modifiedPayload.IsQuestComplete));
                }
            }
        }
        
        /// <summary>
        /// Marks the challenge collected in today's entry, hands the rewards to the reward service,
        /// and then raises the event with the whole array.
        /// </summary>
        private void OnCollectDailyChallengeRewards(CollectDailyChallengeRewardsResponse response)
        {
            SetDailyChallengeCollected(response);
            _rewardService.ProcessRewards(response.Rewards.ToList(), response);
            OnChallengeReceived?.Invoke(this, _dailyChallenges);
        }

        #endregion

        #region callbacks

        /// <summary>
        /// Handles the combined fetch. The daily event is raised before the flags change, and the
        /// flags are set before the general tasks are stored, so daily listeners still see
        /// IsInitializing true.
        /// </summary>
        private void OnTasksResponseReceived(GetTasksResponse response)
        {
            _currentDailyTasksDetails = response.TaskDetails;
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            IsInitializing = false;
            IsInitialized = true;

            RemoveTutorialFromGeneral(response.GeneralTasks);
            _generalTaskDetails = response.GeneralTasks;
            OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
        }

        /// <summary>
        /// Also reached through RefreshDailies and GetDailyTasks, so a daily-only response marks
        /// the controller initialized without touching the general tasks.
        /// </summary>
        private void OnDailyTasksResponseReceived(GetTasksResponse response)
        {
            _currentDailyTasksDetails = response.TaskDetails;
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            IsInitializing = false;
            IsInitialized = true;
        }

        /// <summary>
        /// Shows the error and clears both flags, so a later Initialize without force sends the
        /// requests again.
        /// </summary>
        private void OnGetTasksFailed(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
            IsInitializing = false;
            IsInitialized = false;
        }

        private void OnGetDailyTasksFailed(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
            IsInitializing = false;
            IsInitialized = false;
        }

        /// <summary>
        /// General-only response; the initialization flags are left unchanged.
        /// </summary>
        private void OnGeneralTasksResponseReceived(GetTasksResponse response)
        {
            RemoveTutorialFromGeneral(response.GeneralTasks);
            _generalTaskDetails = response.GeneralTasks;
            OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
        }

        private void OnGetGeneralTasksFailed(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        /// <summary>
        /// Marks the first task with the collected id in the general cache and in the daily cache,
        /// processes the rewards, raises all three events, and fires the tutorial collect hook.
        /// </summary>
        private void OnCollectTaskReceived(CollectDailyTaskRewardsResponse response)
        {
            ProcessCollectedTask(response, _generalTaskDetails?.Values);
            ProcessCollectedTask(response, _currentDailyTasksDetails?.DailyTasks?.Values);

            _rewardService.ProcessRewards(response.Rewards.ToList(), response);
            
            OnTaskRewardsReceived?.Invoke(this, response);
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            OnGeneralTasksReceived?.Invoke(this, _generalTaskDetails);
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Task_Collected));
        }

        /// <summary>
        /// Reward keys are strings, so the response index is compared as text, e.g. RewardIndex 3
        /// matches key "3". The same response is then handed on as a daily-task reward response.
        /// </summary>
        private void OnCollectProgressionTaskReceived(CollectDailyRewardsResponse response)
        {
            // update local bool for progression task collected
            foreach (string progressId in _currentDailyTasksDetails.DailyRewards.rewards.Keys)
            {
                if (progressId != response.RewardIndex.ToString())
                    continue;
                
                _currentDailyTasksDetails.DailyRewards.rewards[progressId].IsCollected = true;
                
                break;
            }
            
            var collectedReward = (CollectDailyTaskRewardsResponse)response;
            _rewardService.ProcessRewards(collectedReward.Rewards.ToList(), response);

            OnTaskRewardsReceived?.Invoke(this, collectedReward);
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Task_Collected));
        }

        /// <summary>
        /// Also used for progression collects. For the cannot-claim-reward code, the daily tasks
        /// and balance are fetched again to resynchronise; the toast is shown for every error.
        /// </summary>
        private void OnCollectTaskFailed(GSError error)
        {
            if (error.Code.Equals("Errors/cannot-claim-reward"))
            {
                GetDailyTasks();
                _characterController.CheckBalance();
            }
            
            _signalBus.Fire(new Toaster.Signal(error));
        }
        
        /// <summary>
        /// Sets the matching daily task to complete with full progress, raises both events, and
        /// asks the character controller to recheck the balance.
        /// </summary>
        private void OnAutoCompleteTaskReceived(AutocompleteDailyTaskResponse response)
        {
            foreach (string key in _currentDailyTasksDetails.DailyTasks.Keys)
            {
                if (_currentDailyTasksDetails.DailyTasks[key].TaskId != response.TaskId)
                    continue;
                
                _currentDailyTasksDetails.DailyTasks[key].Complete = true;
                _currentDailyTasksDetails.DailyTasks[key].Progress = _currentDailyTasksDetails.DailyTasks[key].Requirement;
                    
                break;
            }

            OnAutoCompleteReceived?.Invoke(this, response);
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
            _characterController.CheckBalance();
        }

        private void OnAutoCompleteTaskFailed(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        /// <summary>
        /// Puts the server's new task into the same dictionary key as the skipped one, so the key
        /// stays stable for views while the task inside it changes.
        /// </summary>
        private void OnSkipTaskReceived(SkipDailyTaskResponse response)
        {
            foreach (string key in _currentDailyTasksDetails.DailyTasks.Keys)
            {
                if (_currentDailyTasksDetails.DailyTasks[key].TaskId != response.SkippedTaskId)
                    continue;
                
                _currentDailyTasksDetails.DailyTasks[key] = response.NewTask;
                    
                break;
            }
            
            OnTaskReceived?.Invoke(this, response);
            OnDailyTasksReceived?.Invoke(this, _currentDailyTasksDetails);
        }

        private void OnSkipTaskFailed(GSError error)
        {
            _signalBus.Fire(new Toaster.Signal(error));
        }

        /// <summary>
        /// When no entry is flagged as the current date, the array is stored without reordering and
        /// without copying the day fields onto the challenges.
        /// </summary>
        private void OnDailyChallengesReceived(GetDailyChallengesResponse response)
        {
            DailyChallenges todaysChallenges = response.dailyChallenges.FirstOrDefault(x => x.isCurrentDate == true);
            if (todaysChallenges == null)
            {
                _dailyChallenges = response.dailyChallenges;
                OnChallengeReceived?.Invoke(this, _dailyChallenges);
                
                return;
            }
            
            ProcessDailyChallengesLinking(response.dailyChallenges, todaysChallenges);
            OnChallengeReceived?.Invoke(this, _dailyChallenges);
        }

        /// <summary>
        /// Builds a new order: today first, then entries dated 1 to 6 after today in ascending
        /// order, then entries dated more than 7 before today in ascending order. For example, with
        /// today at 100 it keeps 101–106 and anything below 93; entries from 93 to 99, at 107 or
        /// later, and any other entry dated 100 are dropped.
        /// </summary>
        private void ProcessDailyChallengesLinking(DailyChallenges[] response, DailyChallenges _todaysChallenges)
        {
            var linkedList = new List<DailyChallenges>();
            linkedList.Add(_todaysChallenges);
            linkedList.AddRange(response.Where(x => x.date > _todaysChallenges.date && x.date < _todaysChallenges.date + 7).OrderBy(x => x.date));
            linkedList.AddRange(response.Where(x => x.date < _todaysChallenges.date - 7).OrderBy(x => x.date));
            
            for (int i = 0; i < linkedList.Count; i++)
            {
                var dailyChallenge = linkedList[i];
                for (int j = 0; j < dailyChallenge.challenges.Length; j++)
                {
                    var challenge = dailyChallenge.challenges[j];
                    // Copies the day-level flags onto each challenge, because GetChallengeDossier
                    // reads them from the challenge rather than from the day entry. The numeric
                    // day is cast to DayOfWeek, where 0 is Sunday.
                    challenge.isCurrentDate = dailyChallenge.isCurrentDate;
                    challenge.secondsUntilReset = dailyChallenge.secondsUntilReset;
                    challenge.dayOfWeek = (DayOfWeek)dailyChallenge.dayOfWeek;
                }
            }

            _dailyChallenges = linkedList.ToArray();
        }

        /// <summary>
        /// Stores the server's reservation on the battle controller and overlays the challenge id,
        /// the quest flag and the line id (null for plain dailies). The view change comes last, so
        /// the formation screen opens with the reservation already complete.
        /// </summary>
        private void OnAcceptChallengeReceived(AcceptChallengeResponse response, int challengeId, bool isQuestChallenge, int? questLineId = null)
        {
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Quest_Started));

            _battleController.BattleReservationData = response.reservationData;
            _battleController.BattleReservationData.ChallengeId = challengeId;
            _battleController.BattleReservationData.IsQuestChallenge = isQuestChallenge;
            _battleController.BattleReservationData.QuestLineId = questLineId;
            
            _signalBus.Fire(new ChangeViewSignal(States.Formation, "ChallengeMission"));
        }

        private void OnGetQuestLinesReceived(GetQuestLinesResponse response)
        {
            QuestLines = response.QuestLines.QuestLines;
            // The index > 0 check skips the move both when the tutorial line is already first (0)
            // and when it is absent (-1).
            if (_ftueController.TutorialIsInProgress)
            {
                int index = QuestLines.FindIndex(x => x.Id == TUTORIAL_QUEST_ID);
                
                if (index > 0)
                {
                    QuestLineData firstQuestLine = QuestLines[index];
                    QuestLines.RemoveAt(index);
                    QuestLines.Insert(0, firstQuestLine);
                }
            }
            
            OnQuestLinesReceived?.Invoke(this, QuestLines);
            
        }

        /// <summary>
        /// Replaces the cached line that has the same id; a line not yet in the cache is not added,
        /// but the callback still receives it.
        /// </summary>
        private void OnJoinQuestLineReceived(JoinQuestLineResponse response, Action<QuestLineData> callback)
        {
            UpdateCachedQuestLinesAdded(response.QuestLineAdded);
            
            callback?.Invoke(response.QuestLineAdded);
        }

        /// <summary>
        /// Processes the rewards, stores the line's new index and flags the closed quest complete.
        /// If the response has both a next index and an active quest id, ActiveQuestChangedSignal
        /// is fired; otherwise the whole line is marked completed.
        /// </summary>
        private void OnCloseQuestReceived(CloseQuestResponse response, Action<int?> callback, int questLineId, int questId)
        {
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Quest_Collected));
            
            _rewardService.ProcessRewards(response.Rewards.ToList(), response);
            
            int? currentIndex = response.CurrentIndex;
            
            QuestLineData questLine = QuestLines.FirstOrDefault(x => x.Id == questLineId);
            questLine.CurrentIndex = response.CurrentIndex;
            
            questLine.QuestCollection.ForEach(x =>
            {
                if (x.Value.Id == questId)
                    x.Value.IsComplete = true;
            });

            if (response.CurrentIndex.HasValue && response.ActiveQuestId.HasValue)
            {
                _signalBus.Fire(new ActiveQuestChangedSignal(response.CurrentIndex.Value, questLineId, response.ActiveQuestId.Value));
            }
            else
            {
                questLine.IsCompleted = true;
            }

            callback?.Invoke(currentIndex);
        }
        
        /// <summary>
        /// Swaps in the server's new quest details under the existing key. The index passed to the
        /// callback is the cached current index of the line, or -1 when the line is missing or has
        /// no index.
        /// </summary>
        private void OnUnlockQuestReceived(UnlockQuestResponse response, Action<QuestData, int> callback, int questLineId, int questId)
        {
            int index = -1;
            foreach (QuestLineData questLine in QuestLines)
            {
                if (questLine.Id != questLineId)
                    continue;
                
                if (questLine.CurrentIndex.HasValue)
                {
                    index = questLine.CurrentIndex.Value;
                }
                
                foreach (KeyValuePair<string, QuestData> quest in questLine.QuestCollection)
                {
                    if (quest.Value.Id != questId)
                        continue;

                    questLine.QuestCollection[quest.Key] = response.NewQuestDetails;
                    
                    break;
                }
            }
            
            callback?.Invoke(response.NewQuestDetails, index);
        }

        private void OnGetQuestLinesFailed(GSError error)
        {
            
        }

        private void OnJoinQuestLineFailed(GSError error)
        {
            
        }

        private void OnCloseQuestFailed(GSError error)
        {
            
        }
        
        private void OnUnlockQuestFailed(GSError error)
        {
            
        }
        
        #endregion

        #region process methods

        /// <summary>
        /// A null collection is accepted because either cache may not be loaded yet; only the first
        /// task with the id is marked.
        /// </summary>
        private static void ProcessCollectedTask(CollectDailyTaskRewardsResponse task, IEnumerable<Task> collection)
        {
            if (collection == null)
                return;
            
            foreach (Task t in collection)
            {
                if (t.TaskId != task.TaskId)
                    continue;

                t.Collected = true;
                break;
            }
        }

        /// <summary>
        /// Updates only a line that is already cached; requires QuestLines to be loaded.
        /// </summary>
        private void UpdateCachedQuestLinesAdded(QuestLineData addedQuestLine)
        {
            for (int i = 0; i < QuestLines.Count; i++)
            {
                if (QuestLines[i].Id != addedQuestLine.Id)
                    continue;

                QuestLines[i] = addedQuestLine;
                break;
            }
        }

        /// <summary>
        /// Returns true when at least one payload entry matched a cached task; unmatched entries
        /// are ignored and a null payload gives false.
        /// </summary>
        private static bool CheckForUpdatedTasks(TaskModifiedPayload[] payload, IEnumerable<Task> collection)
        {
            if (payload == null)
                return false;
            
            bool updated = false;
            foreach (TaskModifiedPayload changed in payload)
            {
                Task current = FindTasks(collection, changed);
                if (current == null)
                    continue;

                UpdateTask(current, changed);
                updated = true;
            }

            return updated;
        }

        private static Task FindTasks(IEnumerable<Task> collection, TaskModifiedPayload changed)
        {
            return collection.FirstOrDefault(e => e.TaskId == changed.TaskId);
        }

        /// <summary>
        /// Same matching rule as CheckForUpdatedTasks, applied to quests looked up by line id and
        /// quest id.
        /// </summary>
        private static bool CheckForUpdatedQuests(QuestModifiedPayload[] payload, IEnumerable<QuestLineData> collection)
        {
            if (payload == null)
                return false;
            
            bool updated = false;
            foreach (QuestModifiedPayload changed in payload)
            {
                QuestData current = FindQuest(collection, changed);
                if (current == null)
                    continue;

                UpdateQuest(current, changed);
                updated = true;
            }

            return updated;
        }

        /// <summary>
        /// Returns null when the line is not cached or does not contain the quest id.
        /// </summary>
        private static QuestData FindQuest(IEnumerable<QuestLineData> collection, QuestModifiedPayload changed)
        {
            var questLine = collection.FirstOrDefault(questLine => questLine.Id == changed.QuestLineId);
            if (questLine == null)
                return null;
            
            return questLine.QuestCollection.Values.FirstOrDefault(quest => quest.Id == changed.QuestId);
        }
        
        /// <summary>
        /// Completion wins: a completed task gets progress equal to its requirement, e.g.
        /// requirement 10 with payload progress 12 gives 10. Otherwise the payload progress is
        /// taken as is, and Complete can go back to false.
        /// </summary>
        private static void UpdateTask(Task task, TaskModifiedPayload changed)
        {
            task.Complete = changed.IsTaskCompleted;
            task.Progress = changed.IsTaskCompleted ? task.Requirement : changed.Progress;
        }
        
        /// <summary>
        /// Besides the quest itself, only the first ObjectiveRequirementData requirement and its
        /// objective receive the progress; other requirements are left untouched.
        /// </summary>
        private static void UpdateQuest(QuestData quest, QuestModifiedPayload changed)
        {
            quest.Progress = changed.Progress;
            quest.IsComplete = changed.IsQuestComplete;
            
            var objective = quest.Requirements.OfType<ObjectiveRequirementData>().FirstOrDefault();
            if (objective != null)
            {
                objective.Objective.Progress = changed.Progress;
                objective.Progress = changed.Progress;
                objective.IsCompleted = changed.IsObjectiveCompleted;
            }
        }

        /// <summary>
        /// Only today's entry is searched; when there is no current-date entry or no matching id,
        /// nothing changes.
        /// </summary>
        private void SetDailyChallengeCollected(CollectDailyChallengeRewardsResponse response)
        {
            var todaysChallenges = _dailyChallenges?.FirstOrDefault(x => x != null && x.isCurrentDate == true);
            if (todaysChallenges == null)
                return;
            
            foreach (Challenge c in todaysChallenges.challenges)
            {
                if (c.challengeId == response.ChallengeID)
                {
                    c.isCollected = true;
                    break;
                }
            }
        }
        
        /// <summary>
        /// Same lookup as SetDailyChallengeCollected, but it sets the complete flag. It is driven
        /// by the challenge-complete script message.
        /// </summary>
        private void SetDailyChallengeComplete(int id)
        {
            var todaysChallenges = _dailyChallenges?.FirstOrDefault(x => x != null && x.isCurrentDate == true);
            if (todaysChallenges == null)
                return;
            
            foreach (Challenge c in todaysChallenges.challenges)
            {
                if (c.challengeId == id)
                {
                    c.isComplete = true;
                    break;
                }
            }
        }
        
        #endregion

        /// <summary>
        /// The IGSInitialize members: priority 0 and non-blocking are constants, while the two
        /// flags are driven by the task fetch callbacks.
        /// </summary>
        public int Priority => 0;
        public bool IsInitialized { get; private set; }
        public bool IsInitializing { get; private set; }
        public bool IsBlocking => false;

        /// <summary>
        /// Skips while initialized or while a fetch is in flight. The three requests are
        /// independent, and only the task request updates the flags, so finishing the challenge and
        /// quest line fetches is not tracked here.
        /// </summary>
        public void Initialize()
        {
            RegisterSignals();
            if (IsInitialized || IsInitializing)
                return;
            
            IsInitializing = true;
            GetTasks(false);
            GetChallenges();
            GetQuestLines();
        }

        /// <summary>
        /// With force set, the three fetches are sent again even when the controller is initialized
        /// or a fetch is still pending.
        /// </summary>
        public void Initialize(bool force)
        {
            RegisterSignals();
            if (!force && (IsInitialized || IsInitializing))
                return;
            
            IsInitializing = true;
            GetTasks(false);
            GetChallenges();
            GetQuestLines();
        }

        private void RegisterSignals()
        {
        }
    }
}
