/*
 * Lists general mission tasks as cards, with a detail card for the selected one. On load it
 * subscribes to the mission controller and requests general tasks. Each response destroys and
 * recreates every card and selects the last card in sort order. When a task reward is collected,
 * the matching card and the detail card are given their current task again to redraw. Both
 * handlers are removed on dispose.
 */
using CaldaNex.Data.Missions;
using CaldaNex.Data.Responses;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.Missions
{
    public class GeneralTasksView : BaseView
    {
        private IMissionController _missionController;
        
        [SerializeField] private RectTransform _taskContainer;
        [SerializeField] private RectTransform _collectRewardButton;

        [SerializeField] private EventCard _detailedCard;
        
        private EventCard.Factory _eventFactory;
        private List<DailyProgressSegment> _segments;
        private DailyProgressionTask _dailyTask;
        private List<EventCard> _cards;

        [Inject]
        public void Construct(IMissionController missionController, IGameItemController gameItemController, IAssetController assetController,
            EventCard.Factory eventFactory, SalaryReward.Factory salaryFactory)
        {
            _cards = new List<EventCard>();
            _segments = new List<DailyProgressSegment>();
            _missionController = missionController;
            _eventFactory = eventFactory;
        }

        protected override void OnLoad(params object[] parameters)
        {
            base.OnLoad(parameters);
            _missionController.OnGeneralTasksReceived += _missionController_OnDailyTasksReceived;
            _missionController.OnTaskRewardsReceived += _missionController_OnTaskRewardsReceived;
            _missionController.GetGeneralTasks();
        }

        protected override void OnDispose()
        {
            _missionController.OnGeneralTasksReceived -= _missionController_OnDailyTasksReceived;
            _missionController.OnTaskRewardsReceived -= _missionController_OnTaskRewardsReceived;
        }

        private void _missionController_OnTaskRewardsReceived(object sender, CollectDailyTaskRewardsResponse e)
        {
            // Refreshes by passing the matching card its current task again; when no card has the
            // response's task ID, nothing is redrawn.
            EventCard card = _cards.FirstOrDefault(x => x.Task.TaskId == e.TaskId);
            
            if (card != null)
            {
                card.SetTask(card.Task);
            }
            
            // The detail card's Task is null until a card is selected; that case is skipped here.
            if (_detailedCard != null && _detailedCard.Task != null && _detailedCard.Task.TaskId == e.TaskId)
            {
                _detailedCard.SetTask(_detailedCard.Task);
            }
        }

        private void _missionController_OnDailyTasksReceived(object sender, TaskCollection details)
        {
            _cards.ForEach(x => Destroy(x.gameObject));
            _cards.Clear();

            _segments.ForEach(x => Destroy(x.gameObject));
            _segments.Clear();

            EventCard selected = null;

            _detailedCard.ChangeBorder(true);

            // The first key is true only for uncollected tasks that are complete or at their
            // requirement, so tasks ready to collect go last. Among equal keys, tasks at their
            // requirement come before those below it, then by ascending progress ratio.
            foreach (KeyValuePair<string, Task> t in details.OrderBy(x => !x.Value.Collected && (x.Value.Complete || x.Value.Progress >= x.Value.Requirement)).ThenBy(x=>x.Value.Progress < x.Value.Requirement).ThenBy(x => 1f * x.Value.Progress / x.Value.Requirement))
            {
                EventCard card = _eventFactory.Create(t.Value);

                card.transform.SetParent(_taskContainer);
                card.transform.localScale = Vector3.one;

                _cards.Add(card);

                card.OnClick = ChangeSelectedCard;
                // The variable ends as the last card created, which becomes the initial selection
                // shown in the detail card.
                selected = card;
            }

            if (selected)
            {
                selected.ChangeBorder(true);
                _detailedCard.SetTask(selected.Task);
            }

            IsLoadingCompleted = true;
        }

        
        private void ChangeSelectedCard(Task task)
        {
            // Highlights only the clicked card's border and shows its task in the detail card;
            // unlike the daily view, no auto-complete button is toggled.
            _cards.ForEach(x => x.ChangeBorder(x.Task == task));
            _detailedCard.SetTask(task);
        }
    }
}
