/*
 * Older reservation response shape, with error code, opponent and expiry time.
 */
using System;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class ReservationDataOld
    {
        public int errorCode;
        public string reservationID;
        public string opponentID;
        public long opponentRank;
        public long expireTime;
    }
}
