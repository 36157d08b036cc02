// Stand-in for UnityEngine.ParticleSystem: play state and module settings; no particles are simulated.
using System;

namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color,
        Gradient,
        TwoColors,
        TwoGradients,
        RandomColor,
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants,
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting,
    }

    public sealed partial class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _startedAt;
        [NonSerialized] private float _pausedAt;
        internal float Duration = 5f;
        internal bool Loop = true;
        internal MinMaxGradient StartColor = new MinMaxGradient(Color.white);
        internal MinMaxCurve StartLifetime = new MinMaxCurve(5f);
        internal MinMaxCurve StartSpeed = new MinMaxCurve(5f);
        internal MinMaxCurve StartSize = new MinMaxCurve(1f);
        internal float SimulationSpeed = 1f;
        internal int MaxParticles = 1000;
        internal bool PlayOnAwake = true;
        internal bool EmissionEnabled = true;
        internal MinMaxCurve RateOverTime = new MinMaxCurve(10f);
        internal bool ColorOverLifetimeEnabled;
        internal MinMaxGradient ColorOverLifetime = new MinMaxGradient(Color.white);

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        /// <summary>Seconds played; a system that does not loop stops once its duration and its particles' lifetime are over.</summary>
        public float time
        {
            get
            {
                if (!_playing) return 0f;
                float t = ((_paused ? _pausedAt : Time.time) - _startedAt) * SimulationSpeed;
                return Loop ? Mathf.Repeat(t, Duration) : Mathf.Min(t, Duration);
            }
        }

        private bool Running
        {
            get
            {
                if (!_playing) return false;
                if (Loop) return true;
                float t = ((_paused ? _pausedAt : Time.time) - _startedAt) * SimulationSpeed;
                return t < Duration + StartLifetime.constantMax;
            }
        }

        public bool isPlaying { get { return Running && !_paused; } }
        public bool isPaused { get { return Running && _paused; } }
        public bool isStopped { get { return !Running; } }
        public bool isEmitting { get { return isPlaying && EmissionEnabled; } }

        /// <summary>Nothing is simulated, so no particle is ever alive.</summary>
        public int particleCount { get { return 0; } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps._paused)
                {
                    ps._startedAt += Time.time - ps._pausedAt;
                    ps._paused = false;
                }
                else if (!ps.Running)
                {
                    ps._playing = true;
                    ps._startedAt = Time.time;
                }
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.Running || ps._paused) continue;
                ps._paused = true;
                ps._pausedAt = Time.time;
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren)
        {
            Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        }

        /// <summary>
        /// The stop behaviour is ignored and both kinds end the system at once, whereas in Unity
        /// StopEmitting lets live particles finish, so IsAlive stays true until they die.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._playing = false;
                ps._paused = false;
            }
        }

        /// <summary>
        /// Clear has no effect here, whereas in Unity it removes every live particle.
        /// </summary>
        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        /// <summary>
        /// Simulate changes nothing here, not even time, whereas in Unity it fast-forwards the
        /// system by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
        }

        /// <summary>
        /// No particles are made here, whereas in Unity Emit spawns count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.Running) return true;
            }
            return false;
        }

        /// <summary>
        /// This stub returns 0 and leaves the array untouched, whereas Unity copies the live
        /// particles into it and returns how many it copied.
        /// </summary>
        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        /// <summary>
        /// Both overloads ignore their arguments here, whereas in Unity they replace the live
        /// particles with the given ones.
        /// </summary>
        public void SetParticles(Particle[] particles, int size)
        {
        }

        public void SetParticles(Particle[] particles)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
            }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public float constant
            {
                get { return constantMax; }
                set { constantMin = value; constantMax = value; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = color;
                colorMax = color;
                gradientMin = null;
                gradientMax = null;
            }

            public MinMaxGradient(Color min, Color max)
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMin = min;
                colorMax = max;
                gradientMin = null;
                gradientMax = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                mode = ParticleSystemGradientMode.Gradient;
                colorMin = Color.white;
                colorMax = Color.white;
                gradientMin = gradient;
                gradientMax = gradient;
            }

            public MinMaxGradient(Gradient min, Gradient max)
            {
                mode = ParticleSystemGradientMode.TwoGradients;
                colorMin = Color.white;
                colorMax = Color.white;
                gradientMin = min;
                gradientMax = max;
            }

            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }

            public Color color
            {
                get { return colorMax; }
                set { colorMin = value; colorMax = value; }
            }

            public Gradient gradient
            {
                get { return gradientMax; }
                set { gradientMin = value; gradientMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float duration { get { return _ps.Duration; } set { _ps.Duration = value; } }
            public bool loop { get { return _ps.Loop; } set { _ps.Loop = value; } }
            public bool playOnAwake { get { return _ps.PlayOnAwake; } set { _ps.PlayOnAwake = value; } }
            public MinMaxGradient startColor { get { return _ps.StartColor; } set { _ps.StartColor = value; } }
            public MinMaxCurve startLifetime { get { return _ps.StartLifetime; } set { _ps.StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return _ps.StartSpeed; } set { _ps.StartSpeed = value; } }
            public MinMaxCurve startSize { get { return _ps.StartSize; } set { _ps.StartSize = value; } }
            public float simulationSpeed { get { return _ps.SimulationSpeed; } set { _ps.SimulationSpeed = value; } }
            public int maxParticles { get { return _ps.MaxParticles; } set { _ps.MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get { return _ps.EmissionEnabled; } set { _ps.EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return _ps.RateOverTime; } set { _ps.RateOverTime = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem _ps;

            internal ColorOverLifetimeModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get { return _ps.ColorOverLifetimeEnabled; } set { _ps.ColorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return _ps.ColorOverLifetime; } set { _ps.ColorOverLifetime = value; } }
        }
    }
}
