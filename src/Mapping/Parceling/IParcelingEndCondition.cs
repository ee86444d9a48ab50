/*
 * Two parcel checks, each returning true when the parcel passes. One requires the boundary area to
 * be strictly greater than a minimum. The other requires the generation to be strictly less than a
 * maximum.
 */
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class ParcelAreaLimit : IParcelEndCondition
    {
        private float minArea;

        public ParcelAreaLimit(float minArea)
        {
            this.minArea = minArea;
        }

        public bool IsValid(IParcel parcel)
        {
            return parcel.shape.boundary.GetSurfaceArea() > minArea;
        }
    }

    public class ParcelGenerationLimit : IParcelEndCondition
    {
        private int maxGeneration;

        public ParcelGenerationLimit(int maxGeneration)
        {
            this.maxGeneration = maxGeneration;
        }

        public bool IsValid(IParcel parcel)
        {
            // For example, a maxGeneration of 3 passes generations 0, 1 and 2, and fails
            // generation 3 and above.
            return parcel.generation < maxGeneration;
        }
    }
}
