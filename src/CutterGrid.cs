/*
 * Covers a bounds with a grid of nodes, each shifted by random noise, and turns each cell into a
 * four-corner polygon that path clipping can use. Both constructors set steps and counts, then
 * call GenerateGrid before GenerateCells, because cells copy corner positions out of the grid.
 * There is always one more node than cells on each axis. CutShapeByGrid intersects an input path
 * with every cell in turn and collects all resulting shapes into one list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace meldefen
{
    public class CutterGrid : RegularGrid
    {
        public CutterGrid(Bounds bounds, float xStep, float zStep, float gridNoise = 0) : base()
        {
            this.bounds = bounds;
            this.xStep = xStep;
            this.zStep = zStep;
            // Example: width 1000 with step 300 gives ceil(3.33) = 4 cells and 5 nodes.
            xCellCount = Mathf.CeilToInt(bounds.size.x / xStep);
            zCellCount = Mathf.CeilToInt(bounds.size.z / zStep);

            xCount = xCellCount + 1;
            zCount = zCellCount + 1;
            this.gridNoise = gridNoise;

            GenerateGrid();
            GenerateCells();
        }

        public CutterGrid(Bounds bounds, int xCellCount, int zCellCount, float gridNoise = 0) : base()
        {
            this.bounds = bounds;
            this.xCellCount = xCellCount;
            this.zCellCount = zCellCount;
            xCount = this.xCellCount + 1;
            zCount = this.zCellCount + 1;
            // The step is rounded up to a whole number. Width 1000 over 3 cells gives a step of
            // 334.
            xStep = Mathf.CeilToInt(bounds.size.x / xCellCount);
            zStep = Mathf.CeilToInt(bounds.size.z / zCellCount);
            this.gridNoise = gridNoise;

            GenerateGrid();
            GenerateCells();
        }

        protected float gridNoise;

        protected int xCellCount;
        protected int zCellCount;

        public List<Vector3>[,] cells { get; protected set; }
        
        public List<List<Vector3>>[,] cellsAsShapes { get; protected set; }

        public List<MShape> CutPathByGrid(List<Vector3> path)
        {
            return CutShapeByGrid(path);
        }

        public List<MShape> CutShapeByGrid(List<Vector3> path)
        {
            var shapes = new List<MShape>();
            for (int i = 0; i<xCellCount;i++)
                for (int j = 0; j < zCellCount; j++)
                {
                    // One intersection is made per cell, so a path crossing several cells comes
                    // back as several pieces, and cells it misses add nothing.
                    shapes.AddRange(ClipperLibHelpers.ClipIntersection(path, cells[i, j],true));
                }
            return shapes;
        }

        public List<List<Vector3>> GetCellsAsPaths()
        {
            var list = new List<List<Vector3>>();
            for (int i = 0; i < xCellCount; i++)
                for (int j = 0; j < zCellCount; j++)
                {
                    // Corners are read fresh from the grid, not from the cached cells array.
                    list.Add(GetCell(i, j));
                }
            return list;
        }

        protected virtual void GenerateCells()
        {
            cells = new List<Vector3>[xCellCount, zCellCount];
            for (int i = 0; i < xCellCount; i++)
                for (int j = 0; j < zCellCount; j++)
                {
                    cells[i, j] = GetCell(i, j);
                }
        }

        protected override void GenerateGrid()
        {
            base.GenerateGrid();
            for (int i = 0; i < xCount; i++)
                for (int j = 0; j < zCount; j++)
                {
                    // Each node is moved by RandomizePosition after the base layout, using
                    // gridNoise for both axes. With the default of 0 the spacing stays regular.
                    grid[i, j] = grid[i, j].RandomizePosition(gridNoise, gridNoise);
                }
        }

        protected virtual List<Vector3> GetCell(int xx, int zz)
        {
            var p0 = grid[xx, zz];
            var p1 = grid[xx + 1, zz];
            var p2 = grid[xx, zz + 1];
            var p3 = grid[xx + 1, zz + 1];

            // The order p0, p1, p3, p2 goes around the cell's edge, so the quad does not cross
            // itself.
            return new List<Vector3> {p0, p1, p3, p2 };
        }
    }
}
