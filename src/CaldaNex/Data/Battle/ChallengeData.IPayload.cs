namespace CaldaNex.Data.Battle
{
    public partial class ChallengeData
    {
        /// <summary>
        /// Extra data a challenge carries (a quest line, a daily challenge).
        /// </summary>
        public interface IPayload
        {
        }
    }
}
