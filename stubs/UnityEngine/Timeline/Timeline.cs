// Stand-in for UnityEngine.Timeline: timeline assets, tracks, clips and their attributes, played by the PlayableDirector stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = Looping | Extrapolation | ClipIn | SpeedMultiplier | Blending,
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }

        public Color color { get; }
    }

    [Serializable]
    public class TimelineClip
    {
        /// <summary>Unity's length for a clip whose asset has no length of its own.</summary>
        public const double kDefaultClipDurationInSeconds = 5.0;

        public Object asset { get; set; }
        public double start { get; set; }
        public double duration { get; set; } = kDefaultClipDurationInSeconds;
        public double clipIn { get; set; }
        public double timeScale { get; set; } = 1.0;
        public string displayName { get; set; } = "";
        public TrackAsset parentTrack { get; internal set; }
        public double end { get { return start + duration; } }

        public ClipCaps clipCaps
        {
            get { return asset is ITimelineClipAsset a ? a.clipCaps : ClipCaps.None; }
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private List<TimelineClip> _clips = new List<TimelineClip>();

        public bool muted { get; set; }
        public TimelineAsset timelineAsset { get; internal set; }
        public TrackAsset parent { get; internal set; }

        public IEnumerable<TimelineClip> GetClips()
        {
            return _clips.ToArray();
        }

        public override double duration
        {
            get { return _clips.Count == 0 ? 0.0 : _clips.Max(c => c.end); }
        }

        /// <summary>Adds a clip holding a new T, after the clips already on the track.</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            T asset = ScriptableObject.CreateInstance<T>();
            double length = asset.duration;
            var clip = new TimelineClip
            {
                asset = asset,
                start = duration,
                duration = double.IsInfinity(length) || length <= 0 ? TimelineClip.kDefaultClipDurationInSeconds : length,
                displayName = typeof(T).Name,
                parentTrack = this,
            };
            _clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return Playable.Null;
        }
    }

    public class TimelineAsset : PlayableAsset, ITimelineClipAsset
    {
        private List<TrackAsset> _tracks = new List<TrackAsset>();

        public double frameRate { get; set; } = 60.0;

        /// <summary>The end of the last clip.</summary>
        public override double duration
        {
            get { return _tracks.Count == 0 ? 0.0 : _tracks.Max(t => t.duration); }
        }

        /// <summary>What every clip on the timeline allows.</summary>
        public ClipCaps clipCaps
        {
            get
            {
                ClipCaps caps = ClipCaps.All;
                foreach (TrackAsset t in _tracks)
                {
                    foreach (TimelineClip c in t.GetClips()) caps &= c.clipCaps;
                }
                return caps;
            }
        }

        public int outputTrackCount { get { return _tracks.Count; } }
        public int rootTrackCount { get { return _tracks.Count(t => t.parent == null); } }

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            return _tracks.ToArray();
        }

        public IEnumerable<TrackAsset> GetRootTracks()
        {
            return _tracks.Where(t => t.parent == null).ToArray();
        }

        public TrackAsset GetOutputTrack(int index)
        {
            return _tracks[index];
        }

        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = name ?? typeof(T).Name;
            track.parent = parent;
            track.timelineAsset = this;
            _tracks.Add(track);
            return track;
        }

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            return CreateTrack<T>(null, name);
        }

        public bool DeleteTrack(TrackAsset track)
        {
            // Only this track leaves the list, and child tracks stay with their parent set to it;
            // Unity's DeleteTrack also deletes the track's subtracks and clips.
            return _tracks.Remove(track);
        }

        /// <summary>The PlayableDirector plays a timeline track by track; played on its own, a timeline is one empty playable.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return Playable.Create(graph);
        }
    }

    /// <summary>Timeline's older clip type: an asset that is also its own behaviour; each playable gets a copy.</summary>
    public class BasicPlayableBehaviour : ScriptableObject, IPlayableAsset, IPlayableBehaviour
    {
        public virtual double duration { get { return double.PositiveInfinity; } }

        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<BasicPlayableBehaviour>.Create(graph, this);
        }

        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }
}
