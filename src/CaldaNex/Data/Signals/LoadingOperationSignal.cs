/*
 * Reports a Unity AsyncOperation and whether it is done; the operation is stored as object.
 */
using UnityEngine;

namespace CaldaNex.Data.Signals
{
    public class LoadingOperationSignal
    {
        public readonly object Operation;
        public readonly bool IsDone;

        public LoadingOperationSignal(AsyncOperation asyncOperation, bool isDone = false)
        {
            Operation = asyncOperation;
            IsDone = isDone;
        }
    }
}
