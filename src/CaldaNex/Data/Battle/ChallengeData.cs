/*
 * Describes a challenge between an attacker and a defender position, with a PIBS flag and an
 * optional payload. The payload is either a quest line or a daily challenge ID.
 */
using CaldaNex.Data.Leaderboard;

namespace CaldaNex.Data.Battle
{
    public partial class ChallengeData
    {
        public readonly Position Attacker;
        public readonly Position Defender;
        public readonly bool IsPIBS;
        public readonly IPayload Payload;
        /// <summary>
        /// The payload defaults to null when the challenge has no extra data.
        /// </summary>
        public ChallengeData(Position attacker, Position defender, bool isPibs, IPayload payload = null)
        {
            Attacker = attacker;
            Defender = defender;
            IsPIBS = isPibs;
            Payload = payload;
        }

        public class QuestChallengePayload : IPayload
        {
            public int QuestLineId;
        }

        public class DailyChallengePayload : IPayload
        {
            public int ChallengeId;
        }
    }
}
