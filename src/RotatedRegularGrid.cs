/*
 * A grid whose points are rotated about the bounds centre, with odd z rows optionally shifted by
 * half an xStep. Both constructors use the empty base constructor and set the fields before
 * calling the override themselves. The bounds constructor counts with ceil(size/step) rather than
 * the base's floor+1: a size of 9 with a step of 3 gives 3 points here but 4 in RegularGrid.
 */
using UnityEngine;

namespace meldefen {
    public class RotatedRegularGrid : RegularGrid
    {
        protected Quaternion rotation;
        protected bool offsetOddLines;

        public RotatedRegularGrid(Vector3 center, Quaternion rotation, int xCount, int zCount, float xStep, float zStep, bool offsetOddLines = false)
        {
            // The bounds span xCount*xStep, yet the last node sits at (xCount-1)*xStep from the
            // minimum corner. With 4 points at step 2, the x offsets are -4, -2, 0 and 2.
            this.bounds = new Bounds(center, new Vector3(xCount * xStep, 0f, zCount * zStep));
            this.xStep = xStep;
            this.zStep = zStep;
            this.xCount = xCount;
            this.zCount = zCount;
            this.rotation = rotation;
            this.offsetOddLines = offsetOddLines;
            GenerateGrid();
        }

        public RotatedRegularGrid(Bounds bounds, Quaternion rotation, float xStep, float zStep, bool offsetOddLines = false)
        {
            this.bounds = bounds;
            this.xStep = xStep;
            this.zStep = zStep;

            xCount = Mathf.CeilToInt(bounds.size.x / xStep);
            zCount = Mathf.CeilToInt(bounds.size.z / zStep);

            this.rotation = rotation;
            this.offsetOddLines = offsetOddLines;
            GenerateGrid();
        }

        protected override void GenerateGrid()
        {
            grid = new Vector3[xCount, zCount];
            for (int i = 0; i < xCount; i++)
            {
                for (int j = 0; j < zCount; j++)
                {
                    Vector3 pos = new Vector3(xStep * i - bounds.extents.x, 0f, zStep * j - bounds.extents.z);
                    // The half-step shift is applied before rotation, so it follows the rotated x
                    // axis.
                    if (offsetOddLines && j.IsOdd())
                    { pos.x += xStep / 2f; }
                    // Rotation is about the bounds centre, because the offset is rotated before
                    // the centre is added.
                    pos = rotation * pos;
                    pos += bounds.center;
                    grid[i, j] = pos;
                }
            }
        }
    }
}
