/*
 * Scatters objects where a noise pattern rises above a threshold. A regular grid spans the
 * combined bounds of all shapes, and nodes outside the shapes are dropped. Each remaining node
 * samples simplex noise at its position normalized to those bounds, and a node above the threshold
 * is jittered and kept. Distribute then pairs each kept point with a random distributable, a
 * random yaw and that distributable's size.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByAreaWithNoiseDistributor : DistributorBase, IDistributor
    {
        private List<MShape> areaShape;

        private float scale;
        private float threshold;
        private float step;

        public ByAreaWithNoiseDistributor(List<MShape> areaShape, float scale, float threshold, 
                                          float step, List<IDistributable> buildingPrefabs, IValidator validator = null)
        {
            this.validator = validator;
            this.areaShape = areaShape;
            
            this.scale = scale;
            this.step = step;
            this.threshold = threshold;

            this.distributables = buildingPrefabs;

        }

        public List<DistributorResult> Distribute()
        {
            InitResultsList();
            var points = GetPositions();
            for (int i = 0; i < points.Count; i++)
            {
                var distrib = GetRandomObject();
                AddTRS(distrib, Matrix4x4.TRS(points[i], GetRandomRotation(), distrib.distribSize));
            }

            return distribResults;
        }

        protected List<Vector3> GetPositions()
        {
            var bounds = Queries.GetBounds(areaShape);

            var rgs = new RegularGrid(bounds, step, step);
            var pts = rgs.GetNodesFlat();

            pts = Filter.FilterPoints(pts, areaShape, Filter.eFiltrationType.KeepIn);

            var outputPts = new List<Vector3>();
            var seed = Random.value;
            for (int i = 0; i < pts.Count; i++)
            {
                var pt = pts[i];
                // Normalizing to 0..1 ties the noise to the area's extent. A node at the bounds
                // centre samples at (0.5, 0.5), whatever the area's size.
                var x01 = Mathf.InverseLerp(bounds.min.x, bounds.max.x, pt.x);
                var z01 = Mathf.InverseLerp(bounds.min.z, bounds.max.z, pt.z);
                
                // One random value is shared by all points, so noise is consistent between
                // points but not between runs.
                var v = SimplexNoise.SeamlessNoise(x01, z01, scale, scale,seed);

                // The comparison is strict, so a noise value equal to threshold is rejected.
                if (v > threshold)
                {
                    outputPts.Add(pt.RandomizePosition(step, step));
                }
            }

            return outputPts;
        }

        protected Quaternion GetRandomRotation()
        {
            // Integer Random.Range excludes 8, so the yaw is one of eight multiples of 22.5
            // degrees, from 0 to 157.5. For example, a draw of 3 gives 67.5 degrees.
            return Quaternion.Euler(0, Random.Range(0, 8) * 22.5f, 0);
        }
    }
}
