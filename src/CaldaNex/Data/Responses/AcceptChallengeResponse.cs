/*
 * Response carrying the ReservationData under reservationData, plus the shared GSResponse fields.
 */
using CaldaNex.Data.Battle;

namespace CaldaNex.Data.Responses
{
    public class AcceptChallengeResponse : GSResponse
    {
        public ReservationData  reservationData { get; set; }
    }
}
