// Stand-in for UnityEngine.ParticleSystem: keeps its modules' settings, its play state and the
// particles emitted into it (aged only by Simulate); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    public partial class ParticleSystem : Component
    {
        internal sealed class State
        {
            public float duration = 5f, simulationSpeed = 1f, startLifetime = 5f;
            public bool loop = true, playOnAwake = true, emissionEnabled = true;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public MinMaxCurve rateOverTime = 10f, startSize = 1f, startSpeed = 5f;
            public MinMaxGradient startColor = Color.white;
        }

        readonly State m_state = new State();
        readonly List<Particle> m_particles = new List<Particle>();
        bool m_playing, m_paused;

        public MainModule main => new MainModule(m_state);
        public EmissionModule emission => new EmissionModule(m_state);
        public bool isPlaying => m_playing && !m_paused;
        public bool isPaused => m_paused;
        public bool isStopped => !m_playing && m_particles.Count == 0;
        public bool isEmitting => m_playing && !m_paused && m_state.emissionEnabled;
        public int particleCount => m_particles.Count;
        public float time { get; set; }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { s.m_playing = true; s.m_paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var s in Systems(withChildren)) s.m_paused = true; }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var s in Systems(withChildren))
            {
                s.m_playing = false;
                s.m_paused = false;
                s.time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.m_particles.Clear();
            }
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var s in Systems(withChildren)) s.m_particles.Clear(); }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) { foreach (var s in Systems(withChildren)) if (s.m_playing || s.m_particles.Count > 0) return true; return false; }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) Add(new Particle { position = m_state.simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero });
        }
        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++) Add(emitParams.particle);
        }
        void Add(Particle p)
        {
            if (m_particles.Count >= m_state.maxParticles) return;
            if (!p.lifetimeSet) { p.startLifetime = m_state.startLifetime; p.remainingLifetime = p.startLifetime; p.lifetimeSet = true; }
            if (!p.sizeSet) p.startSize = m_state.startSize.constant;
            if (!p.colorSet) p.startColor = m_state.startColor.color;
            m_particles.Add(p);
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            m_particles.Clear();
            for (int i = 0; i < size; i++) m_particles.Add(particles[i]);
        }

        // Advances the system by t seconds: particles move and age, and the dead ones go.
        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var s in Systems(withChildren))
            {
                if (restart) { s.m_particles.Clear(); s.time = 0f; }
                s.time += t;
                for (int i = s.m_particles.Count - 1; i >= 0; i--)
                {
                    var p = s.m_particles[i];
                    p.remainingLifetime -= t;
                    p.position += p.velocity * t;
                    if (p.remainingLifetime <= 0f) s.m_particles.RemoveAt(i);
                    else s.m_particles[i] = p;
                }
                s.m_playing = true;
                s.m_paused = true;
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
            public float simulationSpeed { get => m_s.simulationSpeed; set => m_s.simulationSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => m_s.simulationSpace; set => m_s.simulationSpace = value; }
            public MinMaxCurve startLifetime { get => m_s.startLifetime; set => m_s.startLifetime = value.constant; }
            public MinMaxCurve startSize { get => m_s.startSize; set => m_s.startSize = value; }
            public MinMaxCurve startSpeed { get => m_s.startSpeed; set => m_s.startSpeed = value; }
            public MinMaxGradient startColor { get => m_s.startColor; set => m_s.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly State m_s;
            internal EmissionModule(State s) { m_s = s; }
            public bool enabled { get => m_s.emissionEnabled; set => m_s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_s.rateOverTime; set => m_s.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => m_s.rateOverTime.constant; set { var c = m_s.rateOverTime; c.constant = value; m_s.rateOverTime = c; } }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constantMin = constantMax = constant; curve = null; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; curve = null; curveMultiplier = 1f; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public AnimationCurve curve { get; set; }
            public float curveMultiplier { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            internal bool lifetimeSet, sizeSet, colorSet;
            float m_startLifetime, m_startSize;
            Color32 m_startColor;
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get => m_startLifetime; set { m_startLifetime = value; lifetimeSet = true; } }
            public float startSize { get => m_startSize; set { m_startSize = value; sizeSet = true; } }
            public Color32 startColor { get => m_startColor; set { m_startColor = value; colorSet = true; } }
        }

        public struct EmitParams
        {
            internal Particle particle;
            public Vector3 position { get => particle.position; set => particle.position = value; }
            public Vector3 velocity { get => particle.velocity; set => particle.velocity = value; }
            public Vector3 rotation3D { get => particle.rotation3D; set => particle.rotation3D = value; }
            public float startSize { get => particle.startSize; set => particle.startSize = value; }
            public float startLifetime { get => particle.startLifetime; set { particle.startLifetime = value; particle.remainingLifetime = value; } }
            public Color32 startColor { get => particle.startColor; set => particle.startColor = value; }
        }
    }
}
