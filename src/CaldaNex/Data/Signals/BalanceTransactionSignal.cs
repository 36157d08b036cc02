/*
 * Signal carrying a GameSparks balance before and after a transaction, the delta and a reason
 * string, all fixed at construction.
 */
using CaldaNex.Data.Squads;
using CaldaNex.Data.Common;
using GameSparks.Core;
using UnityEngine;

namespace CaldaNex.Data.Signals
{
    public class BalanceTransactionSignal
    {
        public GSBalance AfterBalance { get; }
        public GSBalance BeforeBalance { get; }
        public GSBalance DeltaBalance { get; }
        public string Reason { get; }

        public BalanceTransactionSignal(GSBalance afterBalance, GSBalance beforeBalance, GSBalance deltaBalance, string reason)
        {
            AfterBalance = afterBalance;
            BeforeBalance = beforeBalance;
            DeltaBalance = deltaBalance;
            Reason = reason;
        }
    }
}
