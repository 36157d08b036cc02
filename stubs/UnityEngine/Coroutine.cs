// Stand-in for UnityEngine coroutines and yield instructions, and Time, run by the Engine loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            Frame,
            FixedUpdate,
            EndOfFrame
        }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        private readonly System.Collections.Generic.Stack<IEnumerator> _stack = new System.Collections.Generic.Stack<IEnumerator>();
        private object _waitingOn;
        private float _resumeAt;
        private int _yieldFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            Engine.Finished(this);
        }

        internal bool Ready(WaitKind kind)
        {
            switch (_waitingOn)
            {
                case WaitForEndOfFrame _:
                    return kind == WaitKind.EndOfFrame;
                case WaitForFixedUpdate _:
                    return kind == WaitKind.FixedUpdate;
            }
            if (kind != WaitKind.Frame || Time.frameCount <= _yieldFrame) return false;
            switch (_waitingOn)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= _resumeAt;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingOn = current;
                _yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wfs) _resumeAt = Time.time + wfs.Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            // The deadline is fixed when the object is made, so a later waitTime change or Reset
            // has no effect; Unity starts the wait when the coroutine first checks it and restarts
            // it on Reset.
            _until = Time.realtimeSinceStartup + time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        /// <summary>
        /// A handler added after Complete has run is never called here, while Unity calls a handler
        /// added to a finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        internal void Complete()
        {
            if (_isDone) return;
            progress = 1f;
            _isDone = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        /// <summary>
        /// Equals deltaTime, while Unity smooths this value over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Same as time here, whereas in Unity fixedTime moves in fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// Gives the frame's unscaled delta; Unity gives the unscaled fixed step.
        /// </summary>
        public static float fixedUnscaledDeltaTime { get { return unscaledDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            // Moves only by the frame length passed in, not by the wall clock as in Unity.
            realtimeSinceStartup += frame;
            // Not capped by maximumDeltaTime, unlike Unity.
            deltaTime = frame * _timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void LevelLoaded()
        {
            timeSinceLevelLoad = 0f;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
