// Stand-in for the Unity player's loop: lifecycle messages, the frame, coroutines, Invoke and deferred Destroy.
// Not a Unity type: the start and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class InvokeEntry
        {
            public string Method;
            public float Due;
            public float Repeat;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> Destroys = new List<PendingDestroy>();
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        /// <summary>Seconds of game time one frame stands for.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>
        /// Wall-clock milliseconds a frame takes at least, as a device's frame does: the game's own
        /// worker threads (response decoding) get real time to finish while frames pass.
        /// </summary>
        public static int MinFrameMilliseconds = 4;

        private static readonly System.Diagnostics.Stopwatch FrameClock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Called by Reset, before anything is cleared: libraries drop what the old run left. Kept across resets.</summary>
        public static event Action Resetting;

        /// <summary>Called at the start of each frame, before Start and Update (scene loads run here).</summary>
        public static event Action FrameStarting;

        /// <summary>Called once a frame after Update, before LateUpdate (plug-ins that run their own loops hook here).</summary>
        public static event Action Updating;

        /// <summary>Called at the end of each frame, after destruction.</summary>
        public static event Action FrameEnded;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs n frames of the player loop.</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or maxFrames pass; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Whether the caller runs on the player loop's thread (true before the first frame).</summary>
        public static bool IsMainThread
        {
            get { return _mainThread == 0 || _mainThread == Environment.CurrentManagedThreadId; }
        }

        private static int _mainThread;

        public static void Step()
        {
            long wait = MinFrameMilliseconds - FrameClock.ElapsedMilliseconds;
            if (wait > 0) System.Threading.Thread.Sleep((int)wait);
            FrameClock.Restart();
            _mainThread = Environment.CurrentManagedThreadId;
            // Each frame advances game time by exactly FrameTime, however long the frame took on
            // the wall clock, while Unity's time step follows the real frame time.
            Time.Advance(FrameTime);
            Guard(FrameStarting);
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (!mb.Started && mb.isActiveAndEnabled) CallStart(mb);
            }
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                // FixedUpdate is sent exactly once per frame here, whatever FrameTime is, while
                // Unity runs it zero or more times per frame to keep a fixed timestep.
                if (mb.Started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
            }
            ResumeCoroutines(Coroutine.WaitKind.FixedUpdate);
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (mb.Started && mb.isActiveAndEnabled) Call(mb, "Update");
            }
            RunInvokes();
            ResumeCoroutines(Coroutine.WaitKind.Frame);
            Guard(Updating);
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (mb.Started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            }
            ResumeCoroutines(Coroutine.WaitKind.EndOfFrame);
            RunDestroys();
            Guard(FrameEnded);
        }

        private static void Guard(Action hooks)
        {
            if (hooks == null) return;
            foreach (Action a in hooks.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (Methods)
            {
                if (Methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                }
                Methods[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a Unity message (Awake, Start, Update, ...) on an object, logging what it throws as the player does.</summary>
        public static object Call(object target, string message, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null) return null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool InvokeMessage(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        private static void CallStart(MonoBehaviour mb)
        {
            mb.Started = true;
            object result = Call(mb, "Start");
            if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
        }

        internal static void ActivateTree(GameObject go)
        {
            var order = new List<GameObject>();
            Collect(go, order);
            foreach (GameObject g in order)
            {
                foreach (Component c in g.ComponentList.ToArray())
                {
                    if (g.activeInHierarchy) ActivateComponent(c);
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> order)
        {
            if (!go.activeSelf) return;
            order.Add(go);
            foreach (Transform child in go.transform.Children.ToArray())
            {
                Collect(child.gameObject, order);
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb._destroyed) return;
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.EnableCalled && mb.gameObject.activeInHierarchy && !mb._destroyed)
            {
                mb.EnableCalled = true;
                if (!Live.Contains(mb)) Live.Add(mb);
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in Descendants(go).ToArray())
            {
                foreach (Component c in g.ComponentList.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        foreach (Coroutine co in mb.Coroutines.ToArray()) co.Stop();
                        Disable(mb);
                    }
                }
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.EnableCalled) return;
            mb.EnableCalled = false;
            Live.Remove(mb);
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null) return;
            if (mb.enabled)
            {
                if (mb.gameObject.activeInHierarchy) ActivateComponent(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.Children.ToArray())
            {
                foreach (GameObject g in Descendants(child.gameObject)) yield return g;
            }
        }

        internal static IEnumerable<GameObject> LiveSceneObjects()
        {
            return SceneManager.LiveRoots().SelectMany(Descendants).ToArray();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            Destroys.Add(new PendingDestroy { Target = obj, Due = Time.time + t });
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy d in Destroys.Where(d => d.Due <= Time.time).ToArray())
            {
                Destroys.Remove(d);
                if (d.Target) DestroyNow(d.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                GameObject[] tree = Descendants(go).ToArray();
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.SetParent(null, false);
                SceneManager.RemoveRoot(go);
                foreach (GameObject g in tree.Reverse())
                {
                    foreach (Component c in g.ComponentList.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    g.OnDestroyedInternal();
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform on its own is silently ignored here, while Unity refuses
                // it with a logged error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb) Disable(mb);
                DestroyComponent(c);
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                Call(obj, "OnDestroy");
                obj.OnDestroyedInternal();
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.Coroutines.ToArray()) co.Stop();
                mb.Invokes.Clear();
                Live.Remove(mb);
                if (mb.Awoken) Call(mb, "OnDestroy");
            }
            c.OnDestroyedInternal();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.Coroutines.Add(co);
            Running.Add(co);
            co.Advance();
            return co;
        }

        internal static void Finished(Coroutine co)
        {
            Running.Remove(co);
            co.Owner?.Coroutines.Remove(co);
        }

        private static void ResumeCoroutines(Coroutine.WaitKind kind)
        {
            foreach (Coroutine co in Running.ToArray())
            {
                if (!co.Done && co.Ready(kind)) co.Advance();
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            mb.Invokes.Add(new InvokeEntry { Method = method, Due = Time.time + time, Repeat = repeat });
            if (!Live.Contains(mb) && mb.isActiveAndEnabled) Live.Add(mb);
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (mb._destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (InvokeEntry e in mb.Invokes.ToArray())
                {
                    if (e.Due > Time.time) continue;
                    if (e.Repeat > 0) e.Due += e.Repeat;
                    else mb.Invokes.Remove(e);
                    InvokeMessage(mb, e.Method, null);
                }
            }
        }

        /// <summary>Sends OnApplicationPause to every live behaviour, as the player does on pause and resume.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Live.ToArray()) Call(mb, "OnApplicationPause", paused);
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour mb in Live.ToArray()) Call(mb, "OnApplicationQuit");
        }

        /// <summary>Clears every scene, object and pending call: a new player run.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            Live.Clear();
            Destroys.Clear();
            Running.Clear();
            Updating = null;
            FrameEnded = null;
            FrameStarting = null;
            QuitRequested = false;
            Application.ClearEvents();
            SceneManager.ResetAll();
            Resources.Clear();
            Time.Reset();
        }

        /// <summary>Makes a prefab: a GameObject that lives in no scene, so it gets no messages until instantiated.</summary>
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, 0, false);
            foreach (Type t in components) go.AddComponentInternal(t, false);
            return go;
        }
    }
}
