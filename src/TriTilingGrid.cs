/*
 * An equal-step grid whose odd z rows shift by half a step, giving a triangular layout. Counts
 * come from RegularGrid's floor+1 rule, and the base constructor's GenerateGrid call dispatches to
 * this override once bounds, steps and counts are set.
 */
using UnityEngine;

namespace meldefen {
    public class TriTilingGrid : RegularGrid
    {
        public TriTilingGrid(Bounds bounds, float step)
            : base(bounds, step, step) { }


        protected override void GenerateGrid()
        {
            grid = new Vector3[xCount, zCount];
            for (int j = 0; j < zCount; j++)
            {
                float baseStep = j % 2 != 0 ? xStep / 2f : 0f;
                for (int i = 0; i < xCount; i++)
                {
                    Vector3 pos = new Vector3(xStep * i - bounds.extents.x + baseStep, 0f, zStep * j - bounds.extents.z);
                    pos += bounds.center;
                    grid[i, j] = pos;
                }
            }
        }
    }
}
