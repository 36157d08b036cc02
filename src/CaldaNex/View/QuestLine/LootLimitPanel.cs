/*
 * Shows how many reward drop-table uses remain, taking the count from the injected RewardService.
 */
using CaldaNex.Control;
using I2.Loc;
using TMPro;
using UnityEngine;
using Zenject;

namespace CaldaNex.View.QuestLine
{
	public class LootLimitPanel : MonoBehaviour
	{
		#region InspectorVariables

		[SerializeField]
		private TextMeshProUGUI _remainingLootCountText;

		[SerializeField]
		private TextMeshProUGUI _lootLimitText;

		#endregion InspectorVariables

		#region PrivateVariables

		private RewardService _rewardService;

		#endregion PrivateVariables

		#region Unity

		[Inject]
		private void Construct(RewardService rewardService)
		{
			_rewardService = rewardService;
		}

		/// <summary>
		/// The count is written once here, after injection has set the service, and later changes
		/// to it are not shown.
		/// </summary>
		private void Start()
		{
			_remainingLootCountText.text = _rewardService.DropTableUsesLeft.ToString();
		}

		#endregion Unity
	}
}
