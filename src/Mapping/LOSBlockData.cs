/*
 * Describes one line-of-sight block as a path plus a cell type, and applies it to the map grid in
 * a Burst job. For each map point, a polygon block tests whether the point lies inside the path in
 * XZ, and a linear block runs a closeness test with distance 20. Matching points get the block's
 * cell byte.
 */
using System.Collections.Generic;
using meldefen.Meshing;
using Unity.Burst;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine;

namespace meldefen.Mapping
{
    public struct LOSBlockData
    {
        public bool isLinear;
        public int cellType;
        public NativeArray<Vector3> path;

        public LOSBlockData(List<Vector3> points, bool isLinear, int cellType)
        {
            this.isLinear = isLinear;

            //create path
            path = new NativeArray<Vector3>(points.Count, Allocator.Persistent, NativeArrayOptions.ClearMemory);
            for (int i = 0; i < points.Count; i++)
            {
                path[i] = points[i];
            }

            this.cellType = cellType;
        }

        public void Dispose()
        {
            path.Dispose();
        }
    }

    [BurstCompile]
    public struct ApplyLOSBlockJob : IJobFor
    {
        [ReadOnly] NativeArray<Vector3> path;
        [ReadOnly] NativeArray<Vector3> points;
        [WriteOnly] public NativeArray<byte> results;

        private int pathLength;
        private bool isLinear;
        private byte byteCell;

        public ApplyLOSBlockJob(LOSBlockData natData, NativeArray<Vector3> points, NativeArray<byte> results)
        {
            path = natData.path;
            pathLength = natData.path.Length;
            isLinear = natData.isLinear;

            LOSCell cell = new LOSCell();
            cell.cellType = natData.cellType;
            // Only cellType is set, so the byte encodes the type with the cell's other fields at
            // their defaults.
            byteCell = cell.ToByte();

            this.points = points;
            this.results = results;
        }

        public void Execute(int index)
        {
            var position = points[index];
            if (isLinear ? position.IsPointCloseToPath(20, path, pathLength) : position.IsPointInPathXZ(path, pathLength))
            {
                // Points outside the block are left untouched. A match replaces the whole byte, so
                // later blocks override earlier ones.
                results[index] = byteCell;
            }
        }
    }
}
