/*
 * Cluster emitter that places each cycle's particles on a ring around the object. The ring grows
 * from fromRadiusFrac to toRadiusFrac of radius as cycles advance. Particles with an even ID also
 * apply map damage at their ground point.
 */
using UnityEngine;
using System;

namespace meldefen.Regiments.GFX
{
    public class ShockwaveClusterEmitter : ClusterEmitter
    {
        [UnityEngine.Range(0f, 1f)]
        public float fromRadiusFrac = 0.2f;
        [UnityEngine.Range(0f, 1f)]
        public float toRadiusFrac = 1f;

        protected override void EmitParticle(ParticleSystem.EmitParams ep, int cycleID, int particleID)
        {
            // With radius 50, fractions 0.2 to 1 and 10 cycles, cycle 5 gives 0.6, so the ring
            // distance is 30 and particles land 24 to 36 from the centre.
            var shockFrac = Mathf.Lerp(fromRadiusFrac, toRadiusFrac, (float)cycleID / (float)cycles);

            var distMetric = Mathf.Lerp(0f, radius, shockFrac);

            var minDist = Mathf.Max(0f, distMetric * 0.8f);
            var maxDist = Mathf.Max(0f, distMetric * 1.2f);

            var point = transform.position.RandomizeCircular(minDist, maxDist).GetCoarseAlignedPosition(false);

            ep.position = point + (Vector3.up * offsetY);

            pSys.Emit(ep, 1);

            if (doMapDamage)
            {
                // Only even particle IDs apply damage, halving the damage calls.
                if (particleID % 2 == 0)
                {
                    MapDamageManager.active.ApplyMapDamage(point, mdd, false);
                }
            }
        }
    }
}
