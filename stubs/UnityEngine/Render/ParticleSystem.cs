// Stand-in for UnityEngine.ParticleSystem: keeps its modules' settings, its play state and the
// particles emitted into it (aged only by Simulate); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public partial class ParticleSystem : Component
    {
        internal sealed class State
        {
            public float duration = 5f, startLifetime = 5f;
            public bool playOnAwake = true, emissionEnabled = true;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        }

        readonly State m_state = new State();
        readonly List<Particle> m_particles = new List<Particle>();
        bool m_playing;

        public MainModule main => new MainModule(m_state);
        public EmissionModule emission => new EmissionModule(m_state);
        public bool isPlaying => m_playing;
        public int particleCount => m_particles.Count;
        public float time { get; set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) s.m_playing = true; }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var s in Systems(withChildren))
            {
                s.m_playing = false;
                s.time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.m_particles.Clear();
            }
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count && m_particles.Count < m_state.maxParticles; i++)
                m_particles.Add(new Particle { position = emitParams.position, remainingLifetime = m_state.startLifetime });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // Advances the system by t seconds: particles age and the dead ones go; the system is left
        // paused, as the engine leaves it.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var s in Systems(withChildren))
            {
                if (restart) { s.m_particles.Clear(); s.time = 0f; }
                s.time += t;
                for (int i = s.m_particles.Count - 1; i >= 0; i--)
                {
                    var p = s.m_particles[i];
                    p.remainingLifetime -= t;
                    if (p.remainingLifetime <= 0f) s.m_particles.RemoveAt(i);
                    else s.m_particles[i] = p;
                }
                s.m_playing = false;
            }
        }

        public struct MainModule
        {
            readonly State m_s;
            internal MainModule(State s) { m_s = s; }
            public float duration { get => m_s.duration; set => m_s.duration = value; }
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
