/*
 * Signal carrying an updated GameSparks balance, fixed at construction.
 */
using GameSparks.Core;

using CaldaNex.Data.Common;

namespace CaldaNex.Data.Signals
{
    public class BalanceUpdatedSignal
    {
        public GSBalance Balance { get; }
        public BalanceUpdatedSignal(GSBalance balance)
        {
            Balance = balance;
        }
    }
}
