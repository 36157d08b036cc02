/*
 * Reservation returned by the server. The JsonIgnore fields (ChallengeId, IsQuestChallenge,
 * QuestLineId) are never read from or written to JSON. They stay client-side.
 */
using System;
using Newtonsoft.Json;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class ReservationData
    {
        public string reservationID;
        public bool opponentRankChanged;
        public long expireAt;
        [JsonIgnore]
        public int ChallengeId;
        [JsonIgnore]
        public bool? IsQuestChallenge;
        [JsonIgnore]
        public int? QuestLineId;
    }
}
