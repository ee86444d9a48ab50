/*
 * Holds obscurant data with its radius stored squared, and the Burst job that adds terrain height
 * bits to the line-of-sight bytes.
 */
using meldefen.Mapping.Markup;
using Unity.Burst;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine;

namespace meldefen.Mapping
{
    public struct ObscurantsData
    {
        public Vector3 position;
        public float squaredRadius;
        public float visionDegradeMult;

        public ObscurantsData(Vector3 position, float radius, float visionDegradeMult)
        {
            this.position = position;
            // Squared once here so distances can be compared without a square root: a radius of 3
            // is kept as 9.
            this.squaredRadius = radius * radius;
            this.visionDegradeMult = visionDegradeMult;
        }
    }

    [BurstCompile]
    public struct ApplyLOSHeightJob : IJobFor
    {
        [ReadOnly] NativeArray<Vector3> points;
        public NativeArray<byte> results;

        public ApplyLOSHeightJob(NativeArray<Vector3> points, NativeArray<byte> results)
        {
            this.points = points;
            this.results = results;
        }

        public void Execute(int index)
        {
            byte mask = LOSCell.GetHeightByteMask(points[index].y);
            // The OR keeps the cell-type bits already written and adds the mask for this point's
            // aligned height.
            results[index] = (byte)(results[index] | mask);
        }
    }
}
