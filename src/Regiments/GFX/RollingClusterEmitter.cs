/*
 * Cluster emitter that sweeps its particles along a line through the object, across one cycle at a
 * time. The line runs 2·radius long in the direction set in OnEnable. Each particle is scattered
 * sideways, narrower near the line's ends. Every particle with an even ID also applies map damage
 * at its ground point.
 */
using UnityEngine;
using System;

namespace meldefen.Regiments.GFX
{
    public class RollingClusterEmitter : ClusterEmitter
    {
        Vector3 startPos;
        Vector3 endPos;
        Vector3 rollDir;

        protected override void OnEnable()
        {
            rollDir = (transform.rotation._Y() * Vector3.forward).normalized;

            // The endpoints are set before base.OnEnable runs and span radius on each side of the
            // current position.
            startPos = transform.position - (rollDir * radius);
            endPos = transform.position + (rollDir * radius);

            base.OnEnable();
        }

        protected override void EmitParticle(ParticleSystem.EmitParams ep, int cycleID, int particleID)
        {
            // Progress along the line is cycleID / cycles; with 10 cycles, cycle 5 sits at the
            // midpoint.
            var startPoint = Vector3.Lerp(startPos, endPos, ((float)cycleID / (float)cycles));

            // Distance to the nearer endpoint, mapped to 0 at an end and 1 once at least radius/4
            // inward; with radius 40, a point 10 units from an end gives 1.
            var distFrac = Mathf.InverseLerp(0f, radius / 4f, Mathf.Min(startPos.XZDistTo(startPoint), endPos.XZDistTo(startPoint)));

            // The sideways offset spans up to radius times a factor from 0.5 to 1, so with radius
            // 40 it is ±20 at an end and ±40 further in; radius/6 of circular jitter is then
            // added.
            var point = (startPoint + (UnityEngine.Random.Range(-1f, 1f) * rollDir.NormOrtoRight() * radius * Mathf.Lerp(0.5f, 1f, distFrac))).RandomizeCircular(radius / 6f).GetCoarseAlignedPosition(false);

            ep.position = point + (Vector3.up * offsetY);

            pSys.Emit(ep, 1);

            if (doMapDamage)
            {
                // Only even particle IDs apply damage, which halves the damage calls per cluster.
                if (particleID % 2 == 0)
                {
                    MapDamageManager.active.ApplyMapDamage(point, mdd, false);
                }
            }
        }
    }
}
