/*
 * Turns point arrays under this object into wreck sites. Generate collects all child site points
 * and has a ByPointsDistributor assign them among the configured wreck kinds. For each
 * distribution result it builds one parent GameObject with a child per point, and each child
 * carries a WreckSite and a MapDamageSite.
 */
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Mapping
{
    public class WreckPlacer : PlacerBase
    {
        public WreckPlacerParameters parameters;

        public override List<GameObject> Generate()
        {
            var outputs = new List<GameObject>();

            var ppaPoints = GetPoints();
            var distProposal = GenerateDistributionProposal(ppaPoints);
            foreach (var dist in distProposal)
            {
                outputs.Add(MakeWrecks(dist));
            }

            // One parent object is returned per distribution result, in the distributor's order.
            return outputs;
        }

        protected virtual List<DistributorResult> GenerateDistributionProposal(List<SitePoint> points)
        {
            var distr = new ByPointsDistributor(points, parameters.distrWrecks, null);
            return distr.Distribute();
        }

        private GameObject MakeWrecks(DistributorResult distribRes)
        {
            var dwp = distribRes.distributable as WreckParameters;
            // The parent is named after the wreck kind's visual rig.
            var parent = new GameObject("WreckArray_" + dwp.visualRig);

            for (var i = 0; i < distribRes.DPts.Count; i++)
            {
                var go = new GameObject("Wreck " + i);
                // Scale, rotation and position come from the point's combined matrix and are set
                // before parenting. The new parent sits at the origin with an identity transform,
                // so SetParent leaves these world values unchanged.
                var trs = distribRes.DPts[i].combinedTRS;
                go.transform.localScale = trs._S();
                go.transform.rotation = trs._R();
                go.transform.position = trs._T();
                go.transform.SetParent(parent.transform);

                var wreckSite = go.AddComponent<WreckSite>();
                wreckSite.visualRig = dwp.visualRig;
                wreckSite.camoParams = dwp.camoParams;

                var dentSite = go.AddComponent<MapDamageSite>();
                // Each wreck also damages the map. Its radius is drawn separately for every wreck
                // from mapDamageRange, which is 7 to 12 by default, and the other damage values
                // keep the MapDamageSite defaults.
                dentSite.radius = parameters.mapDamageRange.randomValue;
            }

            return parent;
        }
    }
}
