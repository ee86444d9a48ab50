/*
 * Turns a jittered grid of seed points into scattered clusters. The inherited regular-grid
 * positions act as seeds, and each seed either spawns a cluster of random size around it or is
 * dropped. The inherited Distribute then gives every clustered point a random object, rotation and
 * size.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByAreaClusteredDistributor : ByAreaRegularDistributor, IDistributor
    {
        protected IntRange clusterSize;
        protected float clusterRange;
        protected float clusterChance01;

        /// <summary>
        /// Create an instance of ByArea Distribution class
        /// </summary>
        /// <param name="aremShape"> area outline that defines region where objects can be distribute </param>
        /// <param name="buildingPrefabs"></param>
        public ByAreaClusteredDistributor(List<MShape> aremShape, float step, float disturb01, IntRange clusterSize, float clusterChance01, float clusterRange, List<IDistributable> buildingPrefabs, IValidator validator = null) :
                            base(aremShape, step, disturb01, buildingPrefabs, validator)
        {
            this.clusterSize = clusterSize;
            this.clusterRange = clusterRange;
            this.clusterChance01 = clusterChance01;
        }

        protected override List<Vector3> GetPositions()
        {
            var pts = base.GetPositions();

            var clusteredPts = new List<Vector3>();

            for (int i = 0; i < pts.Count; i++)
            {
                // clusterize
                if (UnityEngine.Random.value <= clusterChance01)
                {
                    var size = clusterSize.randomValue;

                    var locClusteredPts = WPUtils.GetRandomPointsInCircleXZ(pts[i], clusterRange, size);
                    clusteredPts.AddRange(locClusteredPts);
                }
            }

            return clusteredPts;
        }
    }
}
