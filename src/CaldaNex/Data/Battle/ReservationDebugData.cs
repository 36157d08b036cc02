/*
 * Debug details of a reservation: user names, instance and game IDs, ranks, leaderboard path and
 * short code, expiry and scores.
 */
namespace CaldaNex.Data.Battle
{
    public class ReservationDebugData
    {
        public string playerUserName { get; set; }
        public string opponentUserName { get; set; }
        public string playerInstanceID { get; set; }
        public int playerGameID { get; set; }
        public int? playerSquadIndex { get; set; }
        public string opponentInstanceID { get; set; }
        public string opponentGameID { get; set; }
        /// <summary>
        /// opponentRank and Rank are typed object, so they keep whatever JSON value arrives. The
        /// nullable ints stay null when a value is absent.
        /// </summary>
        public object opponentRank { get; set; }
        public string lbPath { get; set; }
        public object Rank { get; set; }
        public string lbShortCode { get; set; }
        public long expiryDate { get; set; }
        public int? playerScore { get; set; }
        public int? opponentScore { get; set; }
    }
}
