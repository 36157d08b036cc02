/*
 * Counts the collectible quests of one quest line for a notification counter. Value is read from
 * the mission controller for QuestLineId. Setting that id calls CheckValues again, and so does
 * each quest-lines reply from the controller. CheckData asks the controller for fresh quest lines.
 * The reply handler is subscribed in OnInitialize and removed in OnDispose.
 */
using System.Collections.Generic;
using CaldaNex.Data.Missions;
using CaldaNex.Interfaces;
using CaldaNex.View.Notices;
using Zenject;

namespace CaldaNex.View.QuestLine
{
	public class CompletedQuestsCounter : NotificationCounter
	{
		private int _questLineId;
		private IMissionController _missionController;

		public int QuestLineId
		{
			private get => _questLineId;
			set
			{
				_questLineId = value;
				CheckValues();
			}
		}

		public override int Value => _missionController.GetCollectibleQuests(QuestLineId);

		[Inject]
		public void Construct(IMissionController missionController)
		{
			_missionController = missionController;
		}

		protected override void OnInitialize()
		{
			_missionController.OnQuestLinesReceived += MissionController_OnQuestLinesReceived;
		}

		protected override void OnDispose()
		{
			_missionController.OnQuestLinesReceived -= MissionController_OnQuestLinesReceived;
		}

		protected override void CheckData()
		{
			_missionController.GetQuestLines();
		}

		private void MissionController_OnQuestLinesReceived(object sender, List<QuestLineData> e)
		{
			CheckValues();
		}
	}
}
