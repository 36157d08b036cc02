/*
 * Signal fired by a reward entry when its appear animation ends, carrying the rolled rarity and
 * the entry's transform.
 */
using UnityEngine;

namespace CaldaNex.View.Rewards
{
	public class RewardEntryAppearAnimationFinishedSignal
	{
		#region PublicProperties

		public int RarityRoll { get; }

		public Transform Transform { get; }

		#endregion PublicProperties

		#region ConstructorsInspector

		public RewardEntryAppearAnimationFinishedSignal(int rarityRoll, Transform transform)
		{
			RarityRoll = rarityRoll;
			Transform = transform;
		}

		#endregion ConstructorsInspector
	}
}
