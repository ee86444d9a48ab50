// Stand-in for UnityEngine.ParticleSystem: keeps its modules' settings, its play state and the
// particles emitted into it, which age with the game time (or by Simulate) and die after their
// lifetime; a non-looping system stops once its duration has passed. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public partial class ParticleSystem : Component
    {
        [System.Serializable]
        internal sealed class State
        {
            public float duration = 5f, startLifetime = 5f;
            /// <summary>
            /// playOnAwake is only stored and never starts play here, unlike Unity, where it makes
            /// the system begin playing on startup.
            /// </summary>
            public bool loop = true, playOnAwake = true, emissionEnabled = true;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            /// <summary>
            /// Emission settings are only stored: a playing system here spawns nothing by itself,
            /// while Unity emits at rateOverTime whenever emission is enabled.
            /// </summary>
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        }

        [SerializeField] State m_state = new State();
        readonly List<Particle> m_particles = new List<Particle>();
        bool m_playing;
        float m_clock = -1f, m_time;

        public MainModule main => new MainModule(m_state);
        public EmissionModule emission => new EmissionModule(m_state);
        public bool isPlaying { get { Advance(); return m_playing; } }
        public int particleCount { get { Advance(); return m_particles.Count; } }
        public float time { get { Advance(); return m_time; } set => m_time = value; }

        // Brings the system up to the game time: particles age, and a non-looping system whose
        // duration has passed stops once its particles are gone.
        void Advance()
        {
            float now = Time.time;
            if (m_clock >= 0f && now > m_clock) Age(now - m_clock);
            m_clock = now;
        }

        void Age(float t)
        {
            if (m_playing) m_time += t;
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                var p = m_particles[i];
                p.remainingLifetime -= t;
                if (p.remainingLifetime <= 0f) m_particles.RemoveAt(i);
                else m_particles[i] = p;
            }
            if (m_playing && !m_state.loop && m_time >= m_state.duration && m_particles.Count == 0) m_playing = false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { s.Advance(); if (!s.m_playing) s.m_time = 0f; s.m_playing = true; } }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var s in Systems(withChildren))
            {
                s.Advance();
                s.m_playing = false;
                s.m_time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.m_particles.Clear();
            }
        }

        /// <summary>
        /// Only the position of emitParams is used here, with the main module's start lifetime;
        /// Unity also applies the other values set on it, such as startSize.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            Advance();
            for (int i = 0; i < count && m_particles.Count < m_state.maxParticles; i++)
                m_particles.Add(new Particle { position = emitParams.position, remainingLifetime = m_state.startLifetime });
        }

        public void Emit(int count) => Emit(new EmitParams(), count);

        public int GetParticles(Particle[] particles)
        {
            Advance();
            int n = System.Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // Advances the system by t seconds: particles age and the dead ones go; the system is left
        // paused, as the engine leaves it.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var s in Systems(withChildren))
            {
                s.Advance();
                if (restart) { s.m_particles.Clear(); s.m_time = 0f; }
                s.m_playing = false;
                s.m_time += t;
                s.Age(t);
            }
        }

        public struct MainModule
        {
            readonly State m_s;
            internal MainModule(State s) { m_s = s; }
            public float duration { get => m_s.duration; set => m_s.duration = value; }
            public bool loop { get => m_s.loop; set => m_s.loop = value; }
            public bool playOnAwake { get => m_s.playOnAwake; set => m_s.playOnAwake = value; }
            public int maxParticles { get => m_s.maxParticles; set => m_s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => m_s.simulationSpace; set => m_s.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            readonly State m_s;
            internal EmissionModule(State s) { m_s = s; }
            public bool enabled { get => m_s.emissionEnabled; set => m_s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_s.rateOverTime; set => m_s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => m_s.rateOverTime.constant; set => m_s.rateOverTime = new MinMaxCurve(value); }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
        }

        public struct Particle
        {
            internal float remainingLifetime;
            public Vector3 position { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public float startSize { get; set; }
        }
    }
}
