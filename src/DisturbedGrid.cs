/*
 * Lays out a grid of points over a bounds, starting at its minimum corner, with each point moved
 * by a uniform random offset of up to half of disturbX in x and half of disturbZ in z. Node counts
 * are ceil(size / step) with no extra node. With size 1000 and step 300 this gives 4 nodes at
 * -500, -200, 100 and 400 before jitter and centering.
 */
using System;

using UnityEngine;

namespace meldefen
{
    public class DisturbedGrid : RegularGrid
    {
        public DisturbedGrid(Bounds bounds, float xStep, float zStep, float disturbX, float disturbZ) : base()
        {
            this.bounds = bounds;
            this.xStep = xStep;
            this.zStep = zStep;
            xCount = Mathf.CeilToInt(bounds.size.x / xStep);
            zCount = Mathf.CeilToInt(bounds.size.z / zStep);
            this.disturbX = disturbX;
            this.disturbZ = disturbZ;

            GenerateGrid();
        }

        protected float disturbX;
        protected float disturbZ;

        protected override void GenerateGrid()
        {
            grid = new Vector3[xCount,zCount];
            for (int i = 0; i < xCount; i++)
                for (int j = 0; j < zCount; j++)
                {
                    var dX = UnityEngine. Random.Range(-disturbX/2, disturbX / 2);
                    var dZ = UnityEngine.Random.Range(-disturbZ / 2, disturbZ / 2);
                    // The y coordinate is 0 before the bounds center is added, so every node sits
                    // at the center's height.
                    var gridPoint = new Vector3(xStep * i - bounds.extents.x+dX, 0, zStep * j - bounds.extents.z+dZ);
                    gridPoint = gridPoint + bounds.center;
                    grid[i, j] = gridPoint;
                }
        }
    }
}
