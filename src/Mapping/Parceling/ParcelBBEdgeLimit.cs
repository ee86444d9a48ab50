/*
 * Passes when the shorter horizontal side of the parcel's bounding box (x or z; y is ignored) is
 * strictly longer than minEdgeSize. For example, a 12 by 4 box fails a limit of 5.
 */
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class ParcelBBEdgeLimit : IParcelEndCondition
    {
        private float minEdgeSize;

        public ParcelBBEdgeLimit(float minEdgeSize)
        {
            this.minEdgeSize = minEdgeSize;
        }

        public bool IsValid(IParcel parcel)
        {
            return Mathf.Min(parcel.bounds.size.x, parcel.bounds.size.z) > minEdgeSize;
        }
    }
}
