/*
 * Spreads many small map-damage hits at random points around the target after impact. After the
 * ground-aligned check, OnTargetReached starts a coroutine that runs cycles rounds of
 * effectsPerCycle hits each, waiting secondsPerCycle between rounds. Each hit uses one
 * MapDamageData built from the inspector values in OnEnable.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileMapDamage_Cluster : ProjectileModuleBase
    {
        [Range(1, 50)] public float indivRadius = 5;
        /// <summary>
        /// Scatter radius around the target centre; 0 puts every hit on the centre.
        /// </summary>
        [Range(0, 200)] public float radius;
        [Range(1, 100)] public int cycles = 10;
        [Range(1, 100)] public int effectsPerCycle = 10;
        [Range(1, 10)] public float secondsPerCycle = 1;

        public MapDamageValues mapDamVals = new MapDamageValues(1, 1, 0, 1);

        MapDamageData mdd;

        protected void OnEnable()
        {
            // Rebuilt on every enable, so inspector edits take effect the next time the object is
            // enabled.
            mdd = new MapDamageData(mapDamVals, indivRadius, true, false, true);
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();
            if (!core.assignment.alignHitsToGround) { return; }
            // Runs as a Unity coroutine on this component, so it stops if the object is
            // deactivated.
            StartCoroutine(MapDamage());
        }

        IEnumerator MapDamage()
        {
            // The centre is read once, so later changes to the target position do not move the
            // scatter.
            Vector3 center = core.initialTargetPosition;
            // One WaitForSeconds instance is reused across all cycles.
            WaitForSeconds wfs = new WaitForSeconds(secondsPerCycle);

            for (int ii = 0; ii < cycles; ii++)
            {
                for (int i = 0; i < effectsPerCycle; i++)
                {
                    Vector3 randPos = center.RandomizeCircular(radius);
                    MapDamageManager.active.ApplyMapDamage(randPos, mdd);
                }
                // Also waits after the last cycle. With the defaults (10 by 10 hits, 1 s), the
                // coroutine applies 100 hits and lasts about 10 s.
                yield return wfs;
            }
        }
    }
}
