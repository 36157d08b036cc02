// Stand-in for UnityEngine's animation types: Animator with parameters and a small state machine, clips, curves, gradients.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
    }

    /// <summary>
    /// The runtime side of an animator controller asset. Besides Unity's animationClips it holds the
    /// state machine the asset would describe (states, transitions, their behaviours), which the start fills in.
    /// </summary>
    public partial class RuntimeAnimatorController : Object
    {
        public sealed class State
        {
            public string Name;
            public float Length;
            public bool Loop;
            /// <summary>The state entered when this one has played once (an exit-time transition), or null.</summary>
            public string Next;
            public readonly List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        }

        public sealed class Transition
        {
            /// <summary>Source state name; null means any state.</summary>
            public string From;
            /// <summary>The trigger or bool parameter that fires the transition.</summary>
            public string Parameter;
            public string To;
        }

        public readonly List<State> States = new List<State>();
        public readonly List<Transition> Transitions = new List<Transition>();
        public string DefaultState;

        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        public State AddState(string stateName, float length = 0f, string next = null)
        {
            var s = new State { Name = stateName, Length = length, Next = next };
            States.Add(s);
            if (DefaultState == null) DefaultState = stateName;
            return s;
        }

        public void AddTransition(string from, string parameter, string to)
        {
            Transitions.Add(new Transition { From = from, Parameter = parameter, To = to });
        }

        internal State Find(int hash)
        {
            return States.Find(s => Animator.StringToHash(s.Name) == hash);
        }
    }

    public struct AnimatorStateInfo
    {
        internal int NameHash;
        internal float Length;
        internal float Time;
        internal bool Loop;

        public int shortNameHash { get { return NameHash; } }
        /// <summary>
        /// Both hashes are of the short state name here, unlike Unity, where fullPathHash also
        /// covers the layer's name.
        /// </summary>
        public int fullPathHash { get { return NameHash; } }
        public int nameHash { get { return NameHash; } }
        public float length { get { return Length; } }
        public bool loop { get { return Loop; } }
        /// <summary>
        /// Always 1 in this stub, whatever the animator's speed, unlike Unity, which reports the
        /// state's playback speed.
        /// </summary>
        public float speed { get { return 1f; } }

        /// <summary>Time in the state over its length; a state with no length counts as played through.</summary>
        public float normalizedTime { get { return Length > 0f ? Time / Length : 1f; } }

        public bool IsName(string name)
        {
            // Only the bare state name matches here; a name that includes its layer path, which
            // Unity also accepts, gives false.
            return NameHash != 0 && Animator.StringToHash(name) == NameHash;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public partial class Animator : Behaviour
    {
        private static readonly List<Animator> All = new List<Animator>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private RuntimeAnimatorController _controller;
        [NonSerialized] private RuntimeAnimatorController.State _state;
        [NonSerialized] private int _stateHash;
        [NonSerialized] private float _stateTime;
        [NonSerialized] private bool _started;

        public Animator()
        {
            All.Add(this);
            FrameHook.Ensure(TickAll);
        }

        public float speed { get; set; } = 1f;
        public float playbackTime { get; set; }
        public bool applyRootMotion { get; set; }
        internal PlayableGraph BoundGraph;

        public bool hasBoundPlayables { get { return BoundGraph.IsValid(); } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _state = null;
                _stateHash = 0;
                _stateTime = 0f;
                _started = false;
            }
        }

        public static int StringToHash(string name)
        {
            // FNV-1a: a stable name hash, as Unity's is.
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        /// <summary>
        /// Triggers and bools share one table, and any name or id is accepted without being
        /// declared; Unity keeps typed parameters and warns when one does not exist, while here a
        /// missing one simply reads as false or zero.
        /// </summary>
        public void SetTrigger(string name) { _bools[StringToHash(name)] = true; }
        public void SetTrigger(int id) { _bools[id] = true; }
        public void ResetTrigger(string name) { _bools[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { _bools[id] = false; }
        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out bool v) && v; }
        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return _floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return _ints.TryGetValue(id, out int v) ? v : 0; }

        /// <summary>
        /// The time defaults to 0 here, so Play always restarts the state, unlike Unity, whose
        /// default leaves a state that is already playing at its current time.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { GoTo(stateNameHash, normalizedTime); }
        /// <summary>
        /// The transition duration and the layer are ignored: the state changes at once, unlike
        /// Unity, which blends over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { GoTo(StringToHash(stateName), normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { GoTo(stateHashName, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1) { GoTo(StringToHash(stateName), 0f); }

        /// <summary>
        /// Empty here, unlike Unity, which switches the animator to playing back its recorded
        /// frames.
        /// </summary>
        public void StartPlayback() { }
        public void StopPlayback() { playbackTime = 0f; }
        public void Rebind() { runtimeAnimatorController = _controller; }
        public void Update(float deltaTime) { Tick(deltaTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info();
        }

        private AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo
            {
                NameHash = _stateHash,
                Length = _state != null ? _state.Length : 0f,
                Time = _stateTime,
                Loop = _state != null && _state.Loop,
            };
        }

        private void GoTo(int hash, float normalizedTime)
        {
            _started = true;
            // An unknown hash leaves no state but keeps the hash, so normalizedTime reads 1 and
            // IsName can still match; Unity instead warns and stays in the current state.
            RuntimeAnimatorController.State next = _controller?.Find(hash);
            if (_state != null)
            {
                AnimatorStateInfo old = Info();
                foreach (StateMachineBehaviour b in _state.Behaviours.ToArray()) b.OnStateExit(this, old, 0);
            }
            _state = next;
            _stateHash = hash;
            _stateTime = next != null ? normalizedTime * next.Length : 0f;
            if (next != null)
            {
                AnimatorStateInfo info = Info();
                foreach (StateMachineBehaviour b in next.Behaviours.ToArray()) b.OnStateEnter(this, info, 0);
            }
        }

        private static void TickAll()
        {
            All.RemoveAll(a => a._destroyed);
            foreach (Animator a in All.ToArray())
            {
                if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            }
        }

        private void Tick(float deltaTime)
        {
            if (_controller == null) return;
            if (!_started)
            {
                if (_controller.DefaultState != null) GoTo(StringToHash(_controller.DefaultState), 0f);
                _started = true;
                return;
            }
            _stateTime += deltaTime * speed;
            string from = _state?.Name;
            foreach (RuntimeAnimatorController.Transition t in _controller.Transitions)
            {
                if (t.From != null && t.From != from) continue;
                int p = StringToHash(t.Parameter);
                if (!GetBool(p) || (t.From == null && t.To == from)) continue;
                // A bool parameter is cleared here when its transition fires, just as a trigger
                // is, unlike Unity, which only consumes triggers and leaves bools set.
                _bools[p] = false;
                GoTo(StringToHash(t.To), 0f);
                return;
            }
            if (_state == null) return;
            if (_state.Next != null && _stateTime >= _state.Length)
            {
                GoTo(StringToHash(_state.Next), 0f);
                return;
            }
            AnimatorStateInfo info = Info();
            foreach (StateMachineBehaviour b in _state.Behaviours.ToArray()) b.OnStateUpdate(this, info, 0);
        }
    }

    /// <summary>Hooks a system's per-frame work into the player loop; safe to call again after Engine.Reset.</summary>
    internal static class FrameHook
    {
        public static void Ensure(Action tick)
        {
            Engine.Updating -= tick;
            Engine.Updating += tick;
        }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
        }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set
            {
                _keys.Clear();
                if (value != null) _keys.AddRange(value);
                _keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return _keys.Count; } }
        public Keyframe this[int index] { get { return _keys[index]; } }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            // A key at a time the curve already has is added as a second key here, unlike Unity,
            // which adds nothing and returns -1.
            _keys.Add(key);
            _keys.Sort((a, b) => a.time.CompareTo(b.time));
            return _keys.IndexOf(key);
        }

        /// <summary>Hermite interpolation between the keys, clamped outside them.</summary>
        public float Evaluate(float time)
        {
            // preWrapMode and postWrapMode are ignored and Evaluate always clamps outside the
            // keys, unlike Unity, which loops or ping-pongs there when those modes ask for it.
            if (_keys.Count == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            Keyframe last = _keys[_keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (_keys[i].time < time) i++;
            Keyframe a = _keys[i - 1];
            Keyframe b = _keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float t = (time - a.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])_colorKeys.Clone(); }
            set { _colorKeys = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])_alphaKeys.Clone(); }
            set { _alphaKeys = Sorted(value, k => k.time); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Blend(_colorKeys, k => k.time, k => k.color, time, Color.white);
            Color a = Blend(_alphaKeys, k => k.time, k => new Color(k.alpha, 0f, 0f, 0f), time, Color.white);
            c.a = a.r;
            return c;
        }

        private static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var copy = (T[])(keys ?? new T[0]).Clone();
            Array.Sort(copy, (x, y) => time(x).CompareTo(time(y)));
            return copy;
        }

        private static Color Blend<T>(T[] keys, Func<T, float> time, Func<T, Color> value, float t, Color none)
        {
            if (keys.Length == 0) return none;
            if (t <= time(keys[0])) return value(keys[0]);
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= time(keys[i]))
                {
                    float span = time(keys[i]) - time(keys[i - 1]);
                    return Color.Lerp(value(keys[i - 1]), value(keys[i]), span > 0f ? (t - time(keys[i - 1])) / span : 1f);
                }
            }
            return value(keys[keys.Length - 1]);
        }
    }
}
