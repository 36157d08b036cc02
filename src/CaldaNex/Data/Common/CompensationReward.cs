/*
 * Reward variant whose Type string is "compensation"; it adds no fields.
 */
namespace CaldaNex.Data.Common {
	public class CompensationReward : Reward {
		public override string Type { get { return "compensation"; } }
	}
}
