/*
 * Shows the daily mission list, a segmented progress bar toward the next daily reward tier, the
 * reward on offer and a countdown to reset. On load it subscribes to mission-controller events and
 * requests daily tasks. During the tutorial it first requests general tasks, keeps the first
 * completed one, and only then requests dailies so that task can be merged in. Each daily-tasks
 * response destroys and rebuilds all cards and segments, and a finished reset timer requests the
 * tasks again. The auto-complete and skip actions use the detail card's task, and collecting uses
 * the progression stored by the last rebuild.
 */
using CaldaNex.Data.FTUE;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using CaldaNex.UI.Button;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.View.Missions
{
    public class DailiesView : BaseView
    {
        private IMissionController _missionController;
        private IGameItemController _gameItemController;
        private IAssetController _assetController;
        private ISettingsController _settingsController;
        private IFTUEController _ftue;

        [SerializeField] private RectTransform _taskContainer;
        [SerializeField] private RectTransform _dailyRewardsContainer;
        [SerializeField] private RectTransform _completedDailyContainer;
        [SerializeField] private RectTransform _collectRewardButton;
        [SerializeField] private Localize _collectRewardLabel;

        [SerializeField] private EventCard _detailedCard;

        [SerializeField] private DailyProgressSegment _segmentObject;
        [SerializeField] private TextMeshProTimer _timer;
        [SerializeField] private Localize _dailyRewardSubline;

        [SerializeField] private TextMeshProUGUI _autoCompleteCostLabel;
        [SerializeField] private RectTransform _autoCompleteRectTransform;
        [SerializeField] private RectTransform _autoCompleteButtonRectTransform;

        private SignalBus _signalBus;
        private EventCard.Factory _eventFactory;
        private SalaryReward.Factory _salaryFactory;
        private List<DailyProgressSegment> _segments;
        private DailyProgressionTask _dailyTask;
        private List<EventCard> _cards;

        /// <summary>
        /// Completed general task captured during the tutorial. It stays a default pair with a null
        /// key when none was found, and the daily handler checks for that before merging it.
        /// </summary>
        private KeyValuePair<string, Task> _ftueTask;

        [Inject]
        public void Construct(IMissionController missionController, IGameItemController gameItemController, IAssetController assetController,
            EventCard.Factory eventFactory, SalaryReward.Factory salaryFactory, ISettingsController settingsController, SignalBus signalBus, IFTUEController ftueController)
        {
            _ftue = ftueController;
            _signalBus = signalBus;
            _settingsController = settingsController;
            _cards = new List<EventCard>();
            _segments = new List<DailyProgressSegment>();
            _missionController = missionController;
            _eventFactory = eventFactory;
            _salaryFactory = salaryFactory;
            _gameItemController = gameItemController;
            _assetController = assetController;
        }

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            _missionController.OnTaskReceived += _missionController_OnTaskReceived;
            _missionController.OnAutoCompleteReceived += _missionController_OnAutoCompleteReceived;
            _missionController.OnDailyTasksReceived += _missionController_OnDailyTasksReceived;
            _missionController.OnTaskRewardsReceived += _missionController_OnTaskRewardsReceived;
            _timer.OnTimerComplete += _timer_OnTimerComplete;

            // The tutorial path chains two requests: the general-tasks handler unsubscribes itself
            // and then calls GetDailyTasks, so the captured task is already stored when the daily
            // handler runs.
            if (_ftue.TutorialIsInProgress)
            {
                _missionController.OnGeneralTasksReceived += MissionControllerOnOnGeneralTasksReceived;
                _missionController.GetGeneralTasks();
            }
            else
            {
                _missionController.GetDailyTasks();
            }
        }

        protected override void OnDispose()
        {
            _missionController.OnTaskReceived -= _missionController_OnTaskReceived;
            _missionController.OnAutoCompleteReceived -= _missionController_OnAutoCompleteReceived;
            _missionController.OnDailyTasksReceived -= _missionController_OnDailyTasksReceived;
            _missionController.OnTaskRewardsReceived -= _missionController_OnTaskRewardsReceived;
            _timer.OnTimerComplete -= _timer_OnTimerComplete;
        }

        public void CollectDailiesReward()
        {
            if (_dailyTask == null)
            {
                return;
            }

            // Reward keys are numeric strings, so they are ordered as integers ("10" after "2"),
            // and the lowest tier not yet collected is the one claimed.
            KeyValuePair<string, DailyProgressionReward> r = _dailyTask.rewards.OrderBy(x => int.Parse(x.Key)).FirstOrDefault(x => !x.Value.IsCollected);
            _missionController.CollectProgressRewards(int.Parse(r.Key));
        }

        /// <summary>
        /// Maps a "do not show again" toggle onto the settings flag inverted: true turns game
        /// warnings off, and the change is saved at once.
        /// </summary>
        public void SetDoNotShowAutoCompleteConfirm(bool value)
        {
            _settingsController.GameWarnings(!value);
            _settingsController.SaveSettings();
        }

        public void AutoCompleteCurrent()
        {
            _missionController.AutoCompleteTask(_detailedCard.Task.TaskId);    
        }

        public void SkipCurrentMission()
        {
            _missionController.SkipTask(_detailedCard.Task.TaskId);
        }
        
        public void ResetProgressDebug()
        {
            _missionController.RefreshDailies();
        }
        
        public void ShowAutoCompletePopup()
        {
            // With warnings turned off, the confirmation popup is skipped and the current detail
            // task is auto-completed straight away.
            if (!_settingsController.AllowWarnings)
            {
                AutoCompleteCurrent();
                return;
            }
            
            _autoCompleteRectTransform.gameObject.SetActive(true);
            _autoCompleteCostLabel.text = _detailedCard.Task.AutoCompleteCost.ToString();
        }

        private void MissionControllerOnOnGeneralTasksReceived(object sender, TaskCollection e)
        {
            _missionController.OnGeneralTasksReceived -= MissionControllerOnOnGeneralTasksReceived;
            // FirstOrDefault yields a default pair with a null key when no general task is
            // complete.
            _ftueTask = e.FirstOrDefault(x => x.Value.Complete);
            _missionController.GetDailyTasks();
        }

        private void _missionController_OnTaskRewardsReceived(object sender, CollectDailyTaskRewardsResponse e) { }

        private void _missionController_OnDailyTasksReceived(object sender, TasksDetails e)
        {
            if (e?.DailyTasks == null)
            {
                return;
            }

            // During the tutorial the captured task is added to the response's own dictionary
            // unless a daily with the same key already exists. It is then shown as a card and
            // counted toward progress in SetDailyData.
            if (_ftue.TutorialIsInProgress && !string.IsNullOrWhiteSpace(_ftueTask.Key) && !e.DailyTasks.ContainsKey(_ftueTask.Key))
            {
                e.DailyTasks.Add(_ftueTask.Key, _ftueTask.Value);
            }

            // Each response replaces the whole view: previous cards and segments are destroyed and
            // the lists emptied before rebuilding.
            _cards.ForEach(x => Destroy(x.gameObject));
            _cards.Clear();

            _segments.ForEach(x => Destroy(x.gameObject));
            _segments.Clear();

            SetDailyData(e, e.DailyRewards);

            EventCard selected = null;

            _detailedCard.ChangeBorder(true);

            // Since false sorts before true, collected tasks come first, then tasks neither
            // complete nor at their requirement. Within equal keys, tasks at their requirement
            // precede those below it, and the rest go by ascending progress ratio, e.g. 1/4 (0.25)
            // before 3/4 (0.75).
            foreach (KeyValuePair<string, Task> t in e.DailyTasks.OrderBy(x => !x.Value.Collected).ThenBy(x => x.Value.Complete || x.Value.Progress >= x.Value.Requirement).ThenBy(x=>x.Value.Progress < x.Value.Requirement).ThenBy(x => 1f * x.Value.Progress / x.Value.Requirement))
            {
                EventCard card = _eventFactory.Create(t.Value);

                card.transform.SetParent(_taskContainer);
                card.transform.localScale = Vector3.one;

                _cards.Add(card);

                card.OnClick = ChangeSelectedCard;
                // Every iteration overwrites selected, so after the loop it holds the last card in
                // sort order, which becomes the initial selection.
                selected = card;
            }

            if (selected)
            {
                selected.ChangeBorder(true);
                _detailedCard.SetTask(selected.Task);

                if (_autoCompleteButtonRectTransform && selected.Task != null)
                {
                    // The auto-complete button is hidden for tasks that are already complete.
                    _autoCompleteButtonRectTransform.gameObject.SetActive(!selected.Task.Complete);
                }
            }

            _timer.SetTimer(e.TimeTillReset);

            // The tutorial hook fires only on the first load; later rebuilds, such as after the
            // reset timer, skip it.
            if (!IsLoadingCompleted)
            {
                _signalBus.Fire(new TutorialSignal(TutorialHooks.Dailies_Loaded));
            }

            IsLoadingCompleted = true;
        }

        private void ChangeSelectedCard(Task task)
        {
            // Only the card whose task matches the clicked one keeps a highlighted border, and the
            // auto-complete button follows the clicked task's completion.
            _cards.ForEach(x => x.ChangeBorder(x.Task == task));
            _detailedCard.SetTask(task);

            if (_autoCompleteButtonRectTransform && task != null)
            {
                _autoCompleteButtonRectTransform.gameObject.SetActive(!task.Complete);
            }
        }

        /// <summary>
        /// Rewrites the stored progression's requirement and progress from the response, builds one
        /// segment per required task, and shows either the bar or the collect button.
        /// </summary>
        private void SetDailyData(TasksDetails e, DailyProgressionTask daily)
        {
            if (daily != null)
            {
                _dailyTask = daily;
                
                int val = _dailyTask.requirement;
                
                // The requirement becomes the key of the lowest uncollected tier. If every tier is
                // collected, the loop ends on the highest key, and with no tiers the original
                // requirement stays. Example: keys 3, 5 and 8 with 3 collected give requirement 5.
                foreach (string key in _dailyTask.rewards.Keys.OrderBy(int.Parse))
                {
                    val = int.Parse(key);
                    
                    if (!_dailyTask.rewards[key].IsCollected)
                    {
                        break;
                    }
                }
                
                _dailyTask.requirement = val;

                // Progress is recounted as the number of complete daily tasks, including any
                // merged tutorial task, and replaces the server value when they differ.
                if (_dailyTask.progress != e.DailyTasks.Values.Sum(x => x.Complete ? 1 : 0))
                {
                    _dailyTask.progress = e.DailyTasks.Values.Sum(x => x.Complete ? 1 : 0);
                }

                _dailyRewardSubline.BindCount(daily.requirement);

                // Example: requirement 5 and progress 2 give segments numbered 1 to 5 with the
                // first two checked.
                for (int i = 0; i < daily.requirement; ++i)
                {
                    // Each segment is cloned from the template and activated explicitly, because
                    // the clone copies the template's active state.
                    DailyProgressSegment segment = Instantiate(_segmentObject.gameObject).GetComponent<DailyProgressSegment>();
                    segment.transform.SetParent(_completedDailyContainer, false);
                    segment.transform.localScale = Vector3.one;
                    segment.SetValues(i < _dailyTask.progress, i + 1);
                    segment.gameObject.SetActive(true);
                    _segments.Add(segment);
                }

                // Shows the lowest uncollected tier's reward, or, when all are collected, the last
                // entry in the dictionary's enumeration order.
                DailyProgressionReward reward = _dailyTask.rewards.OrderBy(x => int.Parse(x.Key)).FirstOrDefault(x => !x.Value.IsCollected).Value ??
                                                _dailyTask.rewards.LastOrDefault().Value;

                PopulateRewards(reward.Rewards);

                // The collect button appears once progress reaches the requirement and is
                // non-interactive if that tier is collected. The segment bar shows only while
                // progress is below the requirement, so the two are never visible together.
                _collectRewardButton.gameObject.SetActive(daily.requirement <= daily.progress);
                
                if (_collectRewardButton.GetComponent<ButtonMeta>() != null)
                {
                    _collectRewardButton.GetComponent<ButtonMeta>().IsInteractable = !reward.IsCollected;
                }

                _collectRewardLabel.Term = reward.IsCollected ? "Common/Button/Collected" : "Common/Button/Collect";

                _completedDailyContainer.gameObject.SetActive(daily.requirement > daily.progress);
            }
            else
            {
                // Without progression data the collect button is shown but disabled, and the
                // segment bar is hidden.
                _collectRewardButton.gameObject.SetActive(true);
                
                if (_collectRewardButton.GetComponent<ButtonMeta>() != null)
                {
                    _collectRewardButton.GetComponent<ButtonMeta>().IsInteractable = false;
                }

                _completedDailyContainer.gameObject.SetActive(false);
            }
        }

        private void _timer_OnTimerComplete(object sender, TimerCompleteArgs args)
        {
            // When the reset countdown ends the tasks are requested again, which rebuilds the view
            // through the daily-tasks handler.
            _missionController.GetDailyTasks();
        }

        private void _missionController_OnAutoCompleteReceived(object sender, AutocompleteDailyTaskResponse e) { }

        private void _missionController_OnTaskReceived(object sender, SkipDailyTaskResponse e) { }

        private void PopulateRewards(CaldaNex.Data.Common.Reward[] rewards)
        {
            // Old reward views are removed first, so repeated rebuilds do not stack rewards.
            _dailyRewardsContainer.DestroyChildren();
            _salaryFactory.Create(rewards, _dailyRewardsContainer, false);
        }
    }
}
