/*
 * Emits particles from points around a shape's boundary, at a rate proportional to the boundary
 * length. Start spawns the particle prefab as a child, samples the boundary into emission points
 * and sizes a particle buffer. Update adds to a fractional emission budget every frame and emits
 * one particle for each whole unit of it. The gizmo reads the live particles back into that
 * buffer.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping
{
    public class ParticleEmissionPath : MonoBehaviour
    {
        public MShape mShape;
        private List<Vector3> emissPoints;
        private float pathLength = 0;

        public GameObject psPrefab;
        private ParticleSystem ps;
        private float particlesToEmit = 0f;
        public float emissionPer100mPerSecond = 1f;
        private ParticleSystem.EmitParams emitParams;
        private ParticleSystem.Particle[] particles;

        void Start()
        {
            var psO = Instantiate<GameObject>(psPrefab, Vector3.zero, Quaternion.identity);
            psO.transform.SetParent(transform);
            this.ps = psO.GetComponentInChildren<ParticleSystem>();

            emitParams = new ParticleSystem.EmitParams();
            pathLength = PathUtils.GetLength(mShape.boundary);
            // The boundary is sampled every 5 units along its length.
            emissPoints = PathUtils.GetPointsAlongPath(mShape.boundary, 5f);
            emissPoints.AlignPoints(15f);
            // The buffer is sized to the system's maximum particle count, so GetParticles can
            // return every live particle.
            particles = new ParticleSystem.Particle[ps.main.maxParticles];
        }

        // Update is called once per frame
        void Update()
        {
            // The budget grows by (length / 100) × rate × frame time. Example: a 400 m boundary at
            // rate 1 adds 4 per second, about 0.067 per frame at 60 fps, so one particle is
            // emitted roughly every 15 frames. Only whole units are spent, and the fraction
            // carries over to later frames.
            particlesToEmit += pathLength / 100 * Time.deltaTime * emissionPer100mPerSecond;
            int count = Mathf.FloorToInt(particlesToEmit);

            while (count > 0)
            {
                var pos = emissPoints.GetRandom().RandomizeCircular(10f);
                emitParams.position = pos;
                ps.Emit(emitParams, 1);
                count -= 1;
                particlesToEmit -= 1;
            }
        }

        private void OnDrawGizmos()
        {
            // ps stays null until Start has run, so no gizmos are drawn before then.
            if (ps == null)
            {
                return;
            }

            var count = ps.GetParticles(particles);
            for (int i = 0; i < count; i++)
            {
                Visualizer.primitives(eVisType.Gizmo).Point(particles[i].position, Color.green, 1f);
            }
        }
    }
}
