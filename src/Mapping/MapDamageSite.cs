/*
 * Applies one round patch of map damage centred on the site's position when the base site
 * generates. In the editor it draws that radius as a yellow gizmo circle.
 */
using System;
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Mapping
{
    public class MapDamageSite : SiteBase
    {
        public float radius = 10f;
        [Range(0f, 1f)] public float damageValue = 1f;
        [Range(0f, 1f)] public float dirtValue = 1f;
        [Range(0f, 1f)] public float grassTrampleValue = 1f;


        protected override void Generate(Matrix4x4 trs)
        {
            var position = trs._T();
            // Damage, grass trample and dirt are passed in that order, which differs from the
            // field order. The fourth value is fixed at zero.
            var mdVals = new MapDamageValues(damageValue, grassTrampleValue, dirtValue, 0f);
            var damageData = new MapDamageData(mdVals, radius, false, false, true, true);
            MapDamageManager.active.ApplyMapDamage(position, damageData);
        }

        private void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo)
                .Circle(transform.position, Color.yellow, radius);
        }
    }
}
