// Stand-in for UnityEngine.Playables.PlayableDirector: plays a PlayableAsset (a TimelineAsset clip by clip) in game time and calls its behaviours.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        private sealed class ClipRun
        {
            public TimelineClip Clip;
            public PlayableNode Node;
            public object Binding;
            public bool Active;
        }

        private sealed class TrackRun
        {
            public PlayableNode Mixer;
            public object Binding;
            public readonly List<ClipRun> Clips = new List<ClipRun>();
        }

        private static readonly List<PlayableDirector> All = new List<PlayableDirector>();
        // Bindings and exposed references as parallel lists, so that Instantiate copies them as Unity does.
        private List<Object> _bindingKeys = new List<Object>();
        private List<Object> _bindingValues = new List<Object>();
        private List<string> _referenceNames = new List<string>();
        private List<Object> _referenceValues = new List<Object>();
        [NonSerialized] private PlayableGraph _graph;
        [NonSerialized] private PlayableNode _root;
        [NonSerialized] private List<TrackRun> _tracks = new List<TrackRun>();
        [NonSerialized] private double _time;
        [NonSerialized] private bool _seeked;

        public PlayableDirector()
        {
            All.Add(this);
            FrameHook.Ensure(TickAll);
        }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double initialTime { get; set; }
        public PlayState state { get; private set; } = PlayState.Paused;
        public PlayableGraph playableGraph { get { return _graph; } }

        public double duration
        {
            get { return playableAsset != null ? playableAsset.duration : 0.0; }
        }

        public double time
        {
            get { return _time; }
            set
            {
                _time = value;
                _seeked = true;
            }
        }

        public void SetGenericBinding(Object key, Object value)
        {
            int i = _bindingKeys.IndexOf(key);
            if (i >= 0)
            {
                _bindingValues[i] = value;
                return;
            }
            _bindingKeys.Add(key);
            _bindingValues.Add(value);
        }

        public Object GetGenericBinding(Object key)
        {
            int i = key != null ? _bindingKeys.IndexOf(key) : -1;
            return i >= 0 ? _bindingValues[i] : null;
        }

        public void ClearGenericBinding(Object key)
        {
            int i = _bindingKeys.IndexOf(key);
            if (i < 0) return;
            _bindingKeys.RemoveAt(i);
            _bindingValues.RemoveAt(i);
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            int i = _referenceNames.IndexOf(id.ToString());
            if (i >= 0)
            {
                _referenceValues[i] = value;
                return;
            }
            _referenceNames.Add(id.ToString());
            _referenceValues.Add(value);
        }

        public void ClearReferenceValue(PropertyName id)
        {
            int i = _referenceNames.IndexOf(id.ToString());
            if (i < 0) return;
            _referenceNames.RemoveAt(i);
            _referenceValues.RemoveAt(i);
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            int i = _referenceNames.IndexOf(id.ToString());
            idValid = i >= 0;
            return idValid ? _referenceValues[i] : null;
        }

        public void Play(PlayableAsset asset)
        {
            if (asset != playableAsset) DestroyGraph();
            playableAsset = asset;
            Play();
        }

        public void Play()
        {
            if (playableAsset == null) return;
            if (!_graph.IsValid()) RebuildGraph();
            state = PlayState.Playing;
            _graph.Play();
            played?.Invoke(this);
        }

        /// <summary>Stops the graph where it is; Resume (or Play) carries on from there.</summary>
        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            PauseClips();
            if (_graph.IsValid()) _graph.Stop();
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (state == PlayState.Playing || !_graph.IsValid()) return;
            state = PlayState.Playing;
            _graph.Play();
        }

        /// <summary>Ends playback: the graph is destroyed and time goes back to the initial time.</summary>
        public void Stop()
        {
            bool wasBuilt = _graph.IsValid();
            state = PlayState.Paused;
            PauseClips();
            DestroyGraph();
            _time = initialTime;
            if (wasBuilt) stopped?.Invoke(this);
        }

        public void RebuildGraph()
        {
            DestroyGraph();
            if (playableAsset == null) return;
            _graph = PlayableGraph.Create(name);
            _graph.SetResolver(this);
            _tracks = new List<TrackRun>();
            GameObject owner = gameObject;
            if (playableAsset is TimelineAsset timeline)
            {
                _root = _graph.NewNode(null, 0);
                foreach (TrackAsset track in timeline.GetOutputTracks())
                {
                    if (track.muted) continue;
                    var clips = new List<TimelineClip>(track.GetClips());
                    Playable mixer = track.CreateTrackMixer(_graph, owner, clips.Count);
                    var run = new TrackRun { Mixer = mixer.GetHandle().Node, Binding = GetGenericBinding(track) };
                    _graph.Connect(mixer, 0, _root.AsPlayable(), _root.Inputs.Count);
                    for (int i = 0; i < clips.Count; i++)
                    {
                        var asset = clips[i].asset as IPlayableAsset;
                        if (asset == null) continue;
                        Playable p = asset.CreatePlayable(_graph, owner);
                        if (!p.IsValid()) continue;
                        _graph.Connect(p, 0, mixer, i);
                        run.Clips.Add(new ClipRun { Clip = clips[i], Node = p.GetHandle().Node, Binding = run.Binding });
                    }
                    _tracks.Add(run);
                }
            }
            else
            {
                _root = playableAsset.CreatePlayable(_graph, owner).GetHandle().Node;
            }
        }

        public void Evaluate()
        {
            if (!_graph.IsValid()) RebuildGraph();
            // The frames given here report Playback, while Unity marks a manual Evaluate as
            // EvaluationType.Evaluate.
            EvaluateAt(0f);
        }

        private void DestroyGraph()
        {
            if (_graph.IsValid()) _graph.Destroy();
            _graph = default(PlayableGraph);
            _root = null;
            _tracks = new List<TrackRun>();
        }

        private void PauseClips()
        {
            foreach (TrackRun t in _tracks)
            {
                foreach (ClipRun c in t.Clips)
                {
                    if (!c.Active) continue;
                    c.Active = false;
                    if (!c.Node.Destroyed) c.Node.Behaviour?.OnBehaviourPause(c.Node.AsPlayable(), Frame(0f, 0f));
                }
            }
        }

        /// <summary>
        /// timeLooped and timeHeld are never set, so they stay false even when Loop or Hold acts,
        /// whereas Unity reports them.
        /// </summary>
        private FrameData Frame(float deltaTime, float weight)
        {
            return new FrameData
            {
                deltaTime = deltaTime,
                weight = weight,
                effectiveWeight = weight,
                effectiveSpeed = _root != null ? _root.Speed : 1.0,
                evaluationType = FrameData.EvaluationType.Playback,
                effectivePlayState = state,
                seekOccurred = _seeked,
                frameId = (ulong)Time.frameCount,
            };
        }

        private static void TickAll()
        {
            All.RemoveAll(d => d._destroyed);
            foreach (PlayableDirector d in All.ToArray())
            {
                if (d.state == PlayState.Playing && d.isActiveAndEnabled && d._graph.IsValid() && d.timeUpdateMode != DirectorUpdateMode.Manual)
                {
                    // DSPClock advances by unscaled frame time here, not by the audio clock Unity
                    // uses for that mode.
                    d.Tick(d.timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime);
                }
            }
        }

        private void Tick(float deltaTime)
        {
            float dt = (float)(deltaTime * (_root != null ? _root.Speed : 1.0));
            _time += dt;
            double length = duration;
            if (_time >= length && !double.IsInfinity(length))
            {
                if (extrapolationMode == DirectorWrapMode.Loop && length > 0)
                {
                    _time %= length;
                }
                else if (extrapolationMode == DirectorWrapMode.Hold)
                {
                    _time = length;
                }
                else
                {
                    EvaluateAt(dt);
                    Stop();
                    return;
                }
            }
            EvaluateAt(dt);
        }

        /// <summary>One frame at the current time: clips starting get OnBehaviourPlay, clips ending OnBehaviourPause, the rest their frame.</summary>
        private void EvaluateAt(float deltaTime)
        {
            if (_root == null || _root.Destroyed) return;
            if (!(playableAsset is TimelineAsset))
            {
                PlayableGraph.EvaluateNode(_root, deltaTime, 1f, null);
                _seeked = false;
                return;
            }
            _root.Time = _time;
            foreach (TrackRun t in _tracks.ToArray())
            {
                foreach (ClipRun c in t.Clips)
                {
                    if (c.Node.Destroyed) continue;
                    // Clips act only between start and end; Timeline's pre- and post-extrapolation
                    // of a clip is not applied.
                    bool inside = _time >= c.Clip.start && _time < c.Clip.end;
                    Playable p = c.Node.AsPlayable();
                    if (inside)
                    {
                        c.Node.Time = (_time - c.Clip.start) * c.Clip.timeScale + c.Clip.clipIn;
                        if (!c.Active)
                        {
                            c.Active = true;
                            c.Node.Behaviour?.OnBehaviourPlay(p, Frame(deltaTime, 1f));
                        }
                        if (c.Node.Destroyed) continue;
                        c.Node.Behaviour?.PrepareFrame(p, Frame(deltaTime, 1f));
                        c.Node.Behaviour?.ProcessFrame(p, Frame(deltaTime, 1f), c.Binding);
                    }
                    else if (c.Active)
                    {
                        c.Active = false;
                        c.Node.Behaviour?.OnBehaviourPause(p, Frame(deltaTime, 0f));
                    }
                }
                if (t.Mixer != null && !t.Mixer.Destroyed)
                {
                    for (int i = 0; i < t.Mixer.Weights.Count; i++)
                    {
                        // Weights are only 1 or 0: overlapping clips are not blended and ease-in
                        // and ease-out curves are not applied, as Timeline would do.
                        t.Mixer.Weights[i] = t.Clips.Exists(c => c.Active && t.Mixer.Inputs[i] == c.Node) ? 1f : 0f;
                    }
                    t.Mixer.Time = _time;
                    Playable m = t.Mixer.AsPlayable();
                    t.Mixer.Behaviour?.PrepareFrame(m, Frame(deltaTime, 1f));
                    t.Mixer.Behaviour?.ProcessFrame(m, Frame(deltaTime, 1f), t.Binding);
                }
            }
            _seeked = false;
        }
    }
}
