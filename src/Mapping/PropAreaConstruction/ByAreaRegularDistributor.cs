/*
 * Produces positions on a jittered grid, one grid per shape, instead of a density-based count.
 * Each shape gets a DisturbedGrid over its bounds with spacing step and jitter step * disturb01,
 * and only nodes inside that shape are kept. Distribute, inherited from ByAreaDistributor, places
 * random objects at these points.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByAreaRegularDistributor:ByAreaDistributor, IDistributor
    {
        protected float step;
        protected float disturb01;
        /// <summary>
        /// Create an instance of ByArea Distribution class
        /// </summary>
        /// <param name="aremShape"> area outline that defines region where objects can be distribute </param>
        /// <param name="distributables"></param>
        public ByAreaRegularDistributor(List<MShape> aremShape, float step, float disturb01, List<IDistributable> distributables, IValidator validator = null) 
            : base(aremShape, 1, eUnitOfMeasure.OneMeter, distributables, validator)
        {
            this.step = step;
            this.disturb01 = disturb01;
        }

        /// <summary>
        /// The density of 1 and OneMeter passed to the base go unused, because this override never
        /// calls GetDensity.
        /// </summary>
        protected override List<Vector3> GetPositions()
        {
            var allpoints = new List<Vector3>();

            for (int i = 0; i < aremShape.Count; i++)
            {
                // Example: step 4 with disturb01 0.25 passes 4 as both spacings and 1 as both
                // disturbance amounts. Each grid is filtered against its own shape only, so
                // overlapping shapes each add their own points.
                DisturbedGrid grid = new DisturbedGrid(aremShape[i].bounds, step, step, step * disturb01, step * disturb01);
                allpoints.AddRange(Filter.FilterPoints(grid.GetNodesFlat(), aremShape[i], Filter.eFiltrationType.KeepIn));
            }

            return allpoints;
        }
    }
}
