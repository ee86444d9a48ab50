/*
 * Passes when the ratio of the bounding box's longer horizontal side to its shorter one is at most
 * maxRatio. A 12 by 4 box has a ratio of 3, so it passes a limit of 3 and fails a limit of 2.5.
 */
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class ParcelRatioLimit : IParcelEndCondition
    {
        private float maxRatio;
        
        public ParcelRatioLimit(float maxRatio)
        {
            this.maxRatio = maxRatio;
        }
        
        public bool IsValid(IParcel parcel)
        {
            return Mathf.Max(parcel.bounds.size.x / parcel.bounds.size.z, parcel.bounds.size.z / parcel.bounds.size.x) <= maxRatio;
        }
    }
}
