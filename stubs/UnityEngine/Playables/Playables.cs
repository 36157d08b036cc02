// Stand-in for UnityEngine.Playables: graphs of playables whose behaviours get Unity's callbacks; nothing is animated or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing,
        Delayed,
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None,
    }

    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual,
    }

    public struct PropertyName : IEquatable<PropertyName>
    {
        private readonly string _name;

        public PropertyName(string name)
        {
            _name = name ?? "";
        }

        public static implicit operator PropertyName(string name)
        {
            return new PropertyName(name);
        }

        public static bool IsNullOrEmpty(PropertyName prop)
        {
            return string.IsNullOrEmpty(prop._name);
        }

        public bool Equals(PropertyName other) { return (_name ?? "") == (other._name ?? ""); }
        public override bool Equals(object obj) { return obj is PropertyName p && Equals(p); }
        public override int GetHashCode() { return (_name ?? "").GetHashCode(); }
        public static bool operator ==(PropertyName a, PropertyName b) { return a.Equals(b); }
        public static bool operator !=(PropertyName a, PropertyName b) { return !a.Equals(b); }
        public override string ToString() { return _name ?? ""; }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        /// <summary>Unity's default: an asset with no length of its own lasts forever.</summary>
        public virtual double duration { get { return double.PositiveInfinity; } }
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    public struct FrameData
    {
        public enum EvaluationType
        {
            Evaluate,
            Playback,
        }

        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public double effectiveSpeed { get; internal set; }
        public EvaluationType evaluationType { get; internal set; }
        public bool seekOccurred { get; internal set; }
        public bool timeLooped { get; internal set; }
        public bool timeHeld { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
    }

    /// <summary>One playable in a graph: its behaviour, inputs and local time.</summary>
    internal sealed class PlayableNode
    {
        public GraphData Graph;
        public IPlayableBehaviour Behaviour;
        public readonly List<PlayableNode> Inputs = new List<PlayableNode>();
        public readonly List<float> Weights = new List<float>();
        public double Time;
        public double Duration = double.PositiveInfinity;
        public double Speed = 1.0;
        public bool Destroyed;
        public PlayState State = PlayState.Playing;
        public object Extra;

        public Playable AsPlayable()
        {
            return new Playable(new PlayableHandle(this));
        }
    }

    internal sealed class GraphData
    {
        public string Name;
        public readonly List<PlayableNode> Nodes = new List<PlayableNode>();
        public IExposedPropertyTable Resolver;
        public bool Playing;
        public bool Destroyed;
    }

    public struct PlayableHandle : IEquatable<PlayableHandle>
    {
        internal readonly PlayableNode Node;

        internal PlayableHandle(PlayableNode node)
        {
            Node = node;
        }

        public static PlayableHandle Null { get { return default(PlayableHandle); } }

        public bool IsValid()
        {
            return Node != null && !Node.Destroyed && !Node.Graph.Destroyed;
        }

        public bool Equals(PlayableHandle other) { return ReferenceEquals(Node, other.Node); }
        public override bool Equals(object obj) { return obj is PlayableHandle h && Equals(h); }
        public override int GetHashCode() { return Node != null ? Node.GetHashCode() : 0; }
        public static bool operator ==(PlayableHandle a, PlayableHandle b) { return a.Equals(b); }
        public static bool operator !=(PlayableHandle a, PlayableHandle b) { return !a.Equals(b); }

        internal PlayableNode Valid()
        {
            if (!IsValid()) throw new InvalidOperationException("This Playable is not valid.");
            return Node;
        }
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        private readonly PlayableHandle _handle;

        internal Playable(PlayableHandle handle)
        {
            _handle = handle;
        }

        public static Playable Null { get { return default(Playable); } }

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(new PlayableHandle(graph.NewNode(null, inputCount)));
        }

        public PlayableHandle GetHandle() { return _handle; }
        public bool Equals(Playable other) { return _handle == other._handle; }
        public override bool Equals(object obj) { return obj is Playable p && Equals(p); }
        public override int GetHashCode() { return _handle.GetHashCode(); }
        public static bool operator ==(Playable a, Playable b) { return a.Equals(b); }
        public static bool operator !=(Playable a, Playable b) { return !a.Equals(b); }

        public Type GetPlayableType()
        {
            return _handle.Valid().Behaviour?.GetType();
        }
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableHandle _handle;

        internal ScriptPlayable(PlayableHandle handle)
        {
            _handle = handle;
        }

        public static ScriptPlayable<T> Null { get { return default(ScriptPlayable<T>); } }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return Create(graph, new T(), inputCount, false);
        }

        /// <summary>The playable gets its own copy of the template, as in Unity.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            return template == null ? Create(graph, inputCount) : Create(graph, template, inputCount, true);
        }

        private static ScriptPlayable<T> Create(PlayableGraph graph, T behaviour, int inputCount, bool copy)
        {
            if (copy)
            {
                if (behaviour is Object o) behaviour = (T)(object)Object.Instantiate(o);
                else if (behaviour is ICloneable c) behaviour = (T)c.Clone();
            }
            PlayableNode node = graph.NewNode(behaviour, inputCount);
            var playable = new ScriptPlayable<T>(new PlayableHandle(node));
            behaviour.OnPlayableCreate(playable);
            return playable;
        }

        public T GetBehaviour()
        {
            return (T)_handle.Valid().Behaviour;
        }

        public PlayableHandle GetHandle() { return _handle; }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable._handle);
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            return new ScriptPlayable<T>(playable.GetHandle());
        }

        public bool Equals(ScriptPlayable<T> other) { return _handle == other._handle; }
        public override bool Equals(object obj) { return obj is ScriptPlayable<T> p && Equals(p); }
        public override int GetHashCode() { return _handle.GetHashCode(); }
    }

    public static class PlayableExtensions
    {
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().IsValid(); }
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable { return new PlayableGraph(playable.GetHandle().Valid().Graph); }
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().Valid().Speed; }
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { playable.GetHandle().Valid().Speed = value; }
        public static double GetTime<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().Valid().Time; }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { playable.GetHandle().Valid().Time = value; }
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().Valid().Duration; }
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { playable.GetHandle().Valid().Duration = value; }
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().Valid().State; }
        /// <summary>
        /// This and Pause only set the state; the behaviour gets no OnBehaviourPlay or
        /// OnBehaviourPause, which Unity calls on such a change.
        /// </summary>
        public static void Play<U>(this U playable) where U : struct, IPlayable { playable.GetHandle().Valid().State = PlayState.Playing; }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { playable.GetHandle().Valid().State = PlayState.Paused; }
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().Valid().Inputs.Count; }

        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            PlayableNode n = playable.GetHandle().Valid();
            while (n.Inputs.Count < value)
            {
                n.Inputs.Add(null);
                n.Weights.Add(0f);
            }
            if (n.Inputs.Count > value)
            {
                n.Inputs.RemoveRange(value, n.Inputs.Count - value);
                n.Weights.RemoveRange(value, n.Weights.Count - value);
            }
        }

        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            PlayableNode input = playable.GetHandle().Valid().Inputs[inputPort];
            return input != null ? input.AsPlayable() : Playable.Null;
        }

        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            return playable.GetHandle().Valid().Weights[inputIndex];
        }

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            playable.GetHandle().Valid().Weights[inputIndex] = weight;
        }

        public static void Destroy<U>(this U playable) where U : struct, IPlayable
        {
            playable.GetGraph().DestroyPlayable(playable);
        }
    }

    public struct PlayableGraph : IEquatable<PlayableGraph>
    {
        private readonly GraphData _data;

        internal PlayableGraph(GraphData data)
        {
            _data = data;
        }

        public static PlayableGraph Create()
        {
            return Create(null);
        }

        public static PlayableGraph Create(string name)
        {
            return new PlayableGraph(new GraphData { Name = name });
        }

        private GraphData Data
        {
            get
            {
                if (!IsValid()) throw new InvalidOperationException("This PlayableGraph is not valid.");
                return _data;
            }
        }

        internal PlayableNode NewNode(IPlayableBehaviour behaviour, int inputCount)
        {
            GraphData data = Data;
            var node = new PlayableNode { Graph = data, Behaviour = behaviour };
            for (int i = 0; i < inputCount; i++)
            {
                node.Inputs.Add(null);
                node.Weights.Add(0f);
            }
            data.Nodes.Add(node);
            return node;
        }

        public bool IsValid() { return _data != null && !_data.Destroyed; }
        public bool IsPlaying() { return IsValid() && _data.Playing; }
        /// <summary>
        /// Always false here; Unity answers true once the graph's time-based playables are done.
        /// </summary>
        public bool IsDone() { return false; }
        public string GetEditorName() { return Data.Name; }
        public IExposedPropertyTable GetResolver() { return Data.Resolver; }
        public void SetResolver(IExposedPropertyTable resolver) { Data.Resolver = resolver; }
        public int GetPlayableCount() { return Data.Nodes.Count; }

        private IEnumerable<PlayableNode> Roots()
        {
            GraphData data = Data;
            return data.Nodes.Where(n => !data.Nodes.Any(o => o.Inputs.Contains(n)));
        }

        public int GetRootPlayableCount() { return Roots().Count(); }

        public Playable GetRootPlayable(int index)
        {
            return Roots().ElementAt(index).AsPlayable();
        }

        /// <summary>Plugs source into the destination's input port, as PlayableGraph.Connect does.</summary>
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort) where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode to = destination.GetHandle().Valid();
            while (to.Inputs.Count <= destinationInputPort)
            {
                to.Inputs.Add(null);
                to.Weights.Add(0f);
            }
            // sourceOutputPort is not used and the method never fails, where Unity's Connect
            // returns false when a connection cannot be made.
            to.Inputs[destinationInputPort] = source.GetHandle().Valid();
            return true;
        }

        public void Play()
        {
            GraphData data = Data;
            if (data.Playing) return;
            data.Playing = true;
            foreach (PlayableNode n in data.Nodes.ToArray()) n.Behaviour?.OnGraphStart(n.AsPlayable());
        }

        public void Stop()
        {
            GraphData data = Data;
            if (!data.Playing) return;
            data.Playing = false;
            foreach (PlayableNode n in data.Nodes.ToArray()) n.Behaviour?.OnGraphStop(n.AsPlayable());
        }

        /// <summary>Advances the playables' time and gives each behaviour its frame.</summary>
        public void Evaluate(float deltaTime = 0f)
        {
            foreach (PlayableNode root in Roots().ToArray()) EvaluateNode(root, deltaTime, 1f, null);
        }

        internal static void EvaluateNode(PlayableNode node, float deltaTime, float weight, object playerData)
        {
            if (node == null || node.Destroyed) return;
            if (node.State == PlayState.Playing) node.Time += deltaTime * node.Speed;
            // weight and effectiveWeight both take the weight of this input port alone; Unity's
            // effectiveWeight is the product of the weights along the path from the root.
            var info = new FrameData
            {
                deltaTime = deltaTime,
                weight = weight,
                effectiveWeight = weight,
                effectiveSpeed = node.Speed,
                evaluationType = FrameData.EvaluationType.Playback,
                effectivePlayState = node.State,
                frameId = (ulong)Time.frameCount,
            };
            Playable p = node.AsPlayable();
            node.Behaviour?.PrepareFrame(p, info);
            node.Behaviour?.ProcessFrame(p, info, playerData);
            for (int i = 0; i < node.Inputs.Count; i++) EvaluateNode(node.Inputs[i], deltaTime, node.Weights[i], playerData);
        }

        internal void DestroyPlayable<U>(U playable) where U : struct, IPlayable
        {
            PlayableNode n = playable.GetHandle().Valid();
            n.Behaviour?.OnPlayableDestroy(n.AsPlayable());
            n.Destroyed = true;
            foreach (PlayableNode o in Data.Nodes)
            {
                for (int i = 0; i < o.Inputs.Count; i++)
                {
                    if (o.Inputs[i] == n) o.Inputs[i] = null;
                }
            }
            Data.Nodes.Remove(n);
        }

        /// <summary>Stops the graph if it plays, then destroys every playable in it.</summary>
        public void Destroy()
        {
            if (!IsValid()) return;
            Stop();
            foreach (PlayableNode n in _data.Nodes.ToArray())
            {
                n.Behaviour?.OnPlayableDestroy(n.AsPlayable());
                n.Destroyed = true;
            }
            _data.Nodes.Clear();
            _data.Destroyed = true;
        }

        public bool Equals(PlayableGraph other) { return ReferenceEquals(_data, other._data); }
        public override bool Equals(object obj) { return obj is PlayableGraph g && Equals(g); }
        public override int GetHashCode() { return _data != null ? _data.GetHashCode() : 0; }
    }

    public static class AnimationPlayableUtilities
    {
        /// <summary>Makes a graph that plays the clip on the animator, and starts it; the animator then has bound playables.</summary>
        public static Animations.AnimationClipPlayable PlayClip(Animator animator, AnimationClip clip, out PlayableGraph graph)
        {
            graph = PlayableGraph.Create();
            var playable = Animations.AnimationClipPlayable.Create(graph, clip);
            // No AnimationPlayableOutput is made, as Unity's PlayClip does; the graph is tied to
            // the animator only through BoundGraph.
            animator.BoundGraph = graph;
            graph.Play();
            return playable;
        }
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        /// <summary>The object the resolver holds under exposedName, else the default value.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable : IPlayable
    {
        private readonly PlayableHandle _handle;

        private AnimationClipPlayable(PlayableHandle handle)
        {
            _handle = handle;
        }

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            var playable = new AnimationClipPlayable(Playable.Create(graph).GetHandle());
            playable.GetHandle().Node.Extra = clip;
            if (clip != null) playable.SetDuration(clip.length);
            return playable;
        }

        public AnimationClip GetAnimationClip()
        {
            return (AnimationClip)_handle.Valid().Extra;
        }

        public PlayableHandle GetHandle()
        {
            return _handle;
        }

        public static implicit operator Playable(AnimationClipPlayable playable)
        {
            return new Playable(playable._handle);
        }
    }
}
