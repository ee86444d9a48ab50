using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>
    /// Widens a map-damage circle at the impact point from zero to the full radius over spreadTime.
    /// </summary>
    public class ProjectileMapDamage_Spreading : ProjectileModuleBase
    {
        public MapDamageData mapDamageData = new MapDamageData(new MapDamageValues(1, 1, 0, 1), 5, true, true, true);
        [Range(0, 10)] public float spreadTime = 1;

        public override void OnTargetReached()
        {
            base.OnTargetReached();
            if (!core.assignment.alignHitsToGround) { return; }
            StartCoroutine(MapDamage());
        }

        IEnumerator MapDamage()
        {
            float time = 0;
            // A copy is used so growing the radius never changes the configured data.
            MapDamageData actualMDD = new MapDamageData(mapDamageData.values, 0, false, false, false);
            
            while (time < spreadTime)
            {
                actualMDD.radius = Mathf.Lerp(0, mapDamageData.radius, time / spreadTime);
                MapDamageManager.active.ApplyMapDamage(position, actualMDD);

                // Damage is applied every third frame to limit calls. The last call in this loop happens before
                // time reaches spreadTime, so a final call follows at the full radius.
                time += Time.deltaTime;
                yield return null;
                time += Time.deltaTime;
                yield return null;
                time += Time.deltaTime;
                yield return null;
            }

            actualMDD.radius = mapDamageData.radius;
            MapDamageManager.active.ApplyMapDamage(position, actualMDD);
        }
    }
}
