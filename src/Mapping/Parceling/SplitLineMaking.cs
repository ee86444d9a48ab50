using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    /// <summary>
    /// Settings for recursive cuts: the strip width, the range for end-point positions along the
    /// bounds edges, as passed to GetPointAlongPathByPercent, and the range for the midpoint's
    /// offset as a fraction of the bounds extents.
    /// </summary>
    public struct SplitLineSettings
    {
        public float width;
        public FloatRange extremePtsOffset;
        public FloatRange midPtsOffset;

        public SplitLineSettings(float width, FloatRange extremePtsOffset, FloatRange midPtsOffset)
        {
            this.width = width;
            this.extremePtsOffset = extremePtsOffset;
            this.midPtsOffset = midPtsOffset;
        }
    }

    /// <summary>
    /// Builds a random three-point curve across a parcel's bounding box, smooths it with
    /// Catmull-Rom, and hands it to SplitLine, which trims it to the parcel.
    /// </summary>
    public static class SplitLineMaking
    {
        public static SplitLine FormSplitLine(IParcel targetParcel, SplitLineSettings settings)
        {
            List<Vector3> splitLinePoints = PointsByParcelCut(targetParcel, settings.extremePtsOffset, settings.midPtsOffset);
            return new SplitLine(targetParcel, splitLinePoints, settings.width);
        }

        static List<Vector3> PointsByParcelCut(IParcel parcel, FloatRange extremesPointOffset, FloatRange midPointOffset)
        {
            Bounds b = parcel.bounds;
            // When z is the longer side (or equal), the chance of a z cut is 80 percent; otherwise
            // it is 20 percent. A z cut puts its ends on the two box edges that run along z, so
            // the curve crosses the box in x and divides the z side.
            bool cutALongZ = b.size.z >= b.size.x ? Random.value > 0.2f : Random.value > 0.8f;

            List<Vector3> startSide = new List<Vector3>();
            List<Vector3> endSide = new List<Vector3>();
            if (cutALongZ)
            {
                startSide = new List<Vector3>() {b.min, b.min + Vector3.forward * (b.size.z + 0)};
                // The end edge runs from max back toward min, so equal percentages on both edges
                // would give points mirrored through the center. Each end draws its own random
                // value.
                endSide = new List<Vector3>() {b.max, b.max - Vector3.forward * (b.size.z + 0)};
            }
            else
            {
                startSide = new List<Vector3>() {b.min, b.min + Vector3.right * (b.size.x + 0)};
                endSide = new List<Vector3>() {b.max, b.max - Vector3.right * (b.size.x + 0)};
            }

            return GetSplitLinePoints(b, startSide, endSide, extremesPointOffset, midPointOffset);
        }

        static List<Vector3> GetSplitLinePoints(Bounds bounds, List<Vector3> boundsStartSide, List<Vector3> boundsEndSide, FloatRange extremesPointOffset, FloatRange midPointOffset)
        {
            List<Vector3> result = new List<Vector3>();

            Vector3 end1Point = meldefen.Math3d.PathUtils.GetPointAlongPathByPercent(boundsStartSide, extremesPointOffset.randomValue);
            // x and z use separate random draws. For example, draws of 0.2 and -0.1 with extents
            // of 50 and 30 put the midpoint at the center plus (10, 0, -3).
            Vector3 midPoint = new Vector3(
                bounds.center.x + bounds.extents.x * midPointOffset.randomValue,
                bounds.center.y,
                bounds.center.z + bounds.extents.z * midPointOffset.randomValue);
            Vector3 end2Point = meldefen.Math3d.PathUtils.GetPointAlongPathByPercent(boundsEndSide, extremesPointOffset.randomValue);

            result.Add(end1Point);
            result.Add(midPoint);
            result.Add(end2Point);

            // Interpolate Path
            return Interpolate.NewCatmullRom(result, 10).ToList();
        }
    }
}
