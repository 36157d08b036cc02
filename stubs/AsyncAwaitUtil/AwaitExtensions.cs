// Stand-in for the async-await helpers for Unity (IEnumeratorAwaitExtensions): awaiting a yield instruction or an AsyncOperation in the player loop.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class IEnumeratorAwaitExtensions
{
    public sealed class FrameAwaiter : INotifyCompletion
    {
        private readonly Func<bool> _done;
        private Action _continuation;

        internal FrameAwaiter(Func<bool> done)
        {
            _done = done;
        }

        public bool IsCompleted { get { return false; } }

        public void GetResult()
        {
        }

        /// <summary>Checks at the end of each frame and continues, on the main thread, once done.</summary>
        public void OnCompleted(Action continuation)
        {
            _continuation = continuation;
            Engine.FrameEnded += Check;
        }

        private void Check()
        {
            if (!_done()) return;
            Engine.FrameEnded -= Check;
            _continuation();
        }
    }

    /// <summary>Continues at the end of the current frame.</summary>
    public static FrameAwaiter GetAwaiter(this WaitForEndOfFrame instruction)
    {
        return new FrameAwaiter(() => true);
    }

    /// <summary>Continues at the end of the frame in which the operation is done.</summary>
    public static FrameAwaiter GetAwaiter(this AsyncOperation operation)
    {
        return new FrameAwaiter(() => operation.isDone);
    }
}
