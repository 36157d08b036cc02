/*
 * Response carrying the battle ReservationData under reservationData, like
 * AcceptChallengeResponse.
 */
using CaldaNex.Data.Battle;

namespace CaldaNex.Data.Responses
{
    public class RequestBattleResponse : GSResponse
    {
        public ReservationData reservationData { get; set; }
    }
}
