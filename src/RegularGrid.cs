/*
 * Lays out a flat grid of points over bounds, starting at the minimum corner and stepping xStep
 * along x and zStep along z. The counts are floor(size/step)+1, so a size of 10 with a step of 3
 * gives 4 points at -5, -2, 1 and 4 from the centre. Subclasses either call the public
 * constructor, whose GenerateGrid call dispatches to their override, or use the protected
 * constructor and fill the fields themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen {
    public class RegularGrid
    {
        public Bounds bounds;
        protected float xStep;
        protected float zStep;
        protected int xCount;
        protected int zCount;
        protected Vector3[,] grid;

        /// <summary>
        /// Leaves every field at its default, for subclasses that set bounds, steps and counts
        /// before calling GenerateGrid.
        /// </summary>
        protected RegularGrid() { }

        public RegularGrid(Vector3 center, float size, float xStep, float zStep)
            : this(new Bounds(center, Vector3.one._XZ() * size), xStep, zStep) { }
        public RegularGrid(Bounds bounds, float xStep, float zStep)
        {
            this.bounds = bounds;
            this.xStep = xStep;
            this.zStep = zStep;

            xCount = Mathf.FloorToInt(bounds.size.x / xStep) + 1;
            zCount = Mathf.FloorToInt(bounds.size.z / zStep) + 1;

            GenerateGrid();
        }

        public Vector3[,] GetNodes()
        {
            // Returns a copy, so callers cannot alter the stored grid.
            var results = new Vector3[grid.GetLength(0), grid.GetLength(1)];
            for (int i = 0; i < grid.GetLength(0); i++)
            {
                for (int j = 0; j < grid.GetLength(1); j++)
                { results[i, j] = grid[i, j]; }
            }
            return results;
        }

        public List<Vector3> GetNodesFlat()
        {
            List<Vector3> flatList = new List<Vector3>();
            // Flattened x-major: every z node for i = 0 comes first, then i = 1, and so on.
            for (int i = 0; i < xCount; i++)
            {
                for (int j = 0; j < zCount; j++)
                { flatList.Add(grid[i, j]); }
            }
            return flatList;
        }

        protected virtual void GenerateGrid()
        {
            grid = new Vector3[xCount, zCount];
            for (int i = 0; i < xCount; i++)
            {
                for (int j = 0; j < zCount; j++)
                {
                    // The y offset is 0, so every node takes the centre's height.
                    Vector3 pos = new Vector3(xStep * i - bounds.extents.x, 0f, zStep * j - bounds.extents.z);
                    pos += bounds.center;
                    grid[i, j] = pos;
                }
            }
        }

    }
}
