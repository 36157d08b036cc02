/*
 * Response wrapper for a reservation, with an error code and flags for changes to the opponent and
 * their rank.
 */
using System;

namespace CaldaNex.Data.Battle
{
    [Serializable]
    public class ReservationDataRoot
    {
        public int errorCode;
        public ReservationData reservation;
        public bool opponentChanged;
        public bool opponentRankChanged;
    }
}
