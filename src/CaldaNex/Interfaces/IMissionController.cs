/*
 * Mission contract covering daily and general tasks, daily challenges and quest lines. Fetch and
 * task actions return void and report through the On events, while joining, closing and unlocking
 * quests use per-call callbacks. Collectible counters report a count per group, or per quest line
 * through GetCollectibleQuests, and the Sync methods take task and challenge data that is already
 * loaded. It extends IGSInitialize.
 */
using System;
using System.Collections.Generic;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Squads;

namespace CaldaNex.Interfaces
{
  public interface IMissionController : IGSInitialize
  {
    event EventHandler<CollectDailyTaskRewardsResponse> OnTaskRewardsReceived;

    event EventHandler<SkipDailyTaskResponse> OnTaskReceived;

    event EventHandler<TasksDetails> OnDailyTasksReceived;

    event EventHandler<TaskCollection> OnGeneralTasksReceived;

    event EventHandler<AutocompleteDailyTaskResponse> OnAutoCompleteReceived;

    event EventHandler<DailyChallenges[]> OnChallengeReceived;

    event EventHandler<List<QuestLineData>> OnQuestLinesReceived;

    List<QuestLineData> QuestLines { get; }

    List<QuestData> GetQuestsOfQuestLine(int questLineId);

    /// <summary>
    /// Only GetTasks takes a useCache flag; the specific getters below do not.
    /// </summary>
    void GetTasks(bool useCache);

    void GetDailyTasks();

    void GetGeneralTasks();

    void GetChallenges();

    void GetQuestLines();

    void CollectTask(int taskId);

    void AutoCompleteTask(int taskId);

    void SkipTask(int taskId);

    void RefreshDailies();

    int CollectibleDailyTasks { get; }

    int CollectibleTaskRewards { get; }

    int CollectibleGeneralTasks { get; }

    int CollectibleDailyChallenges { get; }

    int AllCollectibleQuests { get; }

    int GetCollectibleQuests(int questLineId);

    MissionDossier GetMissionDossier(Task task);

    ChallengeDossier GetChallengeDossier(Challenge challenge);

    void CollectProgressRewards(int id);
    /// <summary>
    /// A challenge can be started from its id alone, or with a quest line id, quest id and
    /// requirement index as well.
    /// </summary>
    void InitiateChallenge(int challengeId);

    void InitiateChallenge(int challengeId, int questLineId, int questId, int requirementIndex);

    void CollectChallengeReward(int challengeId);

    void JoinQuestLine(int questLineId, Action<QuestLineData> callback);

    /// <summary>
    /// The callback takes an int?, so it can receive null.
    /// </summary>
    void CloseQuest(int questLineId, int questId, Action<int?> callback);
    
    /// <summary>
    /// The callback receives the QuestData together with an int.
    /// </summary>
    void UnlockQuest(int questLineId, int questId, Action<QuestData, int> callback);

    /// <summary>
    /// The plural check takes a list of restrictions and the singular one takes a single
    /// RestrictionData; both return a bool.
    /// </summary>
    bool CheckQuestRestrictions(List<RestrictionData> restrictions);

    bool CheckQuestRestriction(RestrictionData restriction);
    
    void SyncGeneralTasks(TaskCollection collection);

    void SyncDailyTasks(TasksDetails details);

    void SyncDailyChallenges(DailyChallenges[] challenges);

  }
}
