// Stand-in for More Effective Coroutines (MovementEffects.Timing): float-yielding coroutines run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }

        public bool IsValid { get { return Id != 0; } }

        public bool Equals(CoroutineHandle other) { return Id == other.Id; }
        public override bool Equals(object obj) { return obj is CoroutineHandle h && Equals(h); }
        public override int GetHashCode() { return Id; }
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) { return a.Id == b.Id; }
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) { return a.Id != b.Id; }
    }

    /// <summary>
    /// A coroutine yields the game time at which it wants to go on: WaitForSeconds(t) is now + t,
    /// WaitForOneFrame (or any time already past) is the next frame. The first step runs at once.
    /// </summary>
    public class Timing
    {
        private sealed class Routine
        {
            public CoroutineHandle Handle;
            public IEnumerator<float> Body;
            public float ResumeAt;
            public int LastFrame;
        }

        private static readonly List<Routine> Running = new List<Routine>();
        private static int _nextId;

        static Timing()
        {
            Engine.Resetting += () => Running.Clear();
        }

        public static float WaitForOneFrame { get { return 0f; } }

        /// <summary>Game time of the current frame.</summary>
        public static float LocalTime { get { return Time.time; } }

        public static float DeltaTime { get { return Time.deltaTime; } }

        public static float WaitForSeconds(float waitTime)
        {
            return LocalTime + waitTime;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            Hook();
            var routine = new Routine { Handle = new CoroutineHandle(++_nextId), Body = coroutine, LastFrame = Time.frameCount };
            Running.Add(routine);
            Step(routine);
            return routine.Handle;
        }

        public static int KillCoroutines()
        {
            int count = Running.Count;
            Running.Clear();
            return count;
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            return Running.RemoveAll(r => r.Handle == handle);
        }

        private static void Hook()
        {
            // Routines step on Engine.Updating here, while MEC's Timing is a MonoBehaviour that
            // steps them from its own Update. Removing Tick before adding it keeps it attached
            // only once.
            Engine.Updating -= Tick;
            Engine.Updating += Tick;
        }

        private static void Tick()
        {
            foreach (Routine routine in Running.ToArray())
            {
                if (routine.LastFrame == Time.frameCount || routine.ResumeAt > LocalTime || !Running.Contains(routine)) continue;
                routine.LastFrame = Time.frameCount;
                Step(routine);
            }
        }

        private static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (more)
            {
                float value = routine.Body.Current;
                routine.ResumeAt = float.IsNaN(value) ? LocalTime : value;
            }
            else
            {
                Running.Remove(routine);
            }
        }
    }
}
