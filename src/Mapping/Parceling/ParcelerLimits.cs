/*
 * Builds two condition sets from three numbers. limits require the area and the short box edge to
 * exceed the given minimums and the generation to stay below the maximum. degenerationConditions
 * use half of each minimum and have no generation cap; for example, minArea 100 and minEdgeLength
 * 10 give degeneration thresholds of 50 and 5.
 */
using System.Collections.Generic;

namespace meldefen.Mapping.Parceling
{
    public class ParcelerLimits
    {
        public List<IParcelEndCondition> degenerationConditions { get; private set; }
        public List<IParcelEndCondition> limits { get; private set; }

        public ParcelerLimits(float minArea, float minEdgeLength, int maxGeneration)
        {
            limits = new List<IParcelEndCondition>
            {
                new ParcelAreaLimit(minArea),
                new ParcelBBEdgeLimit(minEdgeLength),
                new ParcelGenerationLimit(maxGeneration),
            };

            degenerationConditions = new List<IParcelEndCondition>
            {
                new ParcelAreaLimit(minArea / 2),
                new ParcelBBEdgeLimit(minEdgeLength / 2),
            };
        }
    }
}
