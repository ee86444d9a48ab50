/*
 * Wraps a heightmap and its maximum height, along with tuning values for a water-drop erosion
 * pass, and provides two grid helpers. One finds a cell's lowest adjacent cell and the other gives
 * the height change between two cells. Grid positions are handled as integer x/z pairs that
 * compare equal when both coordinates match.
 */
using UnityEngine;

public class Erosion
{
	public int waterDropsCount = 10_000;
	public int borderAvoidanceInUnits = 4;

	public float MaxCarryCapacityInMeters = 1.0f;
	public float CarryDecayInMeters = 0.05f;
	public float pickCoefficient = 0.5f;
	public float depositCoefficient = .5f;
	public int rngSeed = 13375051;

	private struct PosXZ
	{
		public int x;
		public int z;

		public PosXZ(int x, int z)
		{
			this.x = x;
			this.z = z;
		}

		public static bool operator ==(PosXZ posA, PosXZ posB)
		{
			return posA.x == posB.x && posA.z == posB.z;
		}

		public static bool operator !=(PosXZ posA, PosXZ posB)
		{
			return !(posA == posB);
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	private float[,] heightmap;
	private float maxHeight;

	public Erosion(float[,] heightMap, float maxHeight)
	{
		this.maxHeight = maxHeight;
		this.heightmap = heightMap;
	}

	/// <summary>
	/// Scans up to eight surrounding cells and skips cells off the grid and the center itself.
	/// Because the test is &lt;=, a later cell of equal height wins, so ties go to the last cell in
	/// x-then-z order. For example, corner (0,0) on a 3x3 map checks only (0,1), (1,0) and (1,1).
	/// On a 1x1 map nothing qualifies and the center is returned. The center's own height is never
	/// compared, so the result can be higher than the center.
	/// </summary>
	private PosXZ FindLowestNeighbourgh(PosXZ center)
	{
		int xLen = heightmap.GetLength(0);
		int zLen = heightmap.GetLength(1);

		float centerHeight = heightmap[center.x, center.z];
		PosXZ best = center;
		float bestHeight = Mathf.Infinity;

		for (int offsetX = -1; offsetX <= 1; ++offsetX)
		{
			int x = center.x + offsetX;

			if (x < 0 || x >= xLen)
				continue;

			for (int offsetZ = -1; offsetZ <= 1; ++offsetZ)
			{
				int z = center.z + offsetZ;

				if (z < 0 || z >= zLen)
					continue;

				if (offsetX == 0 && offsetZ == 0)
					continue;

				if (heightmap[x, z] <= bestHeight)
				{
					bestHeight = heightmap[x, z];
					best = new PosXZ(x, z);
				}
			}
		}

		return best;
	}

	/// <summary>
	/// Positive when the destination is higher. For example, going from 2.0 to 1.5 gives -0.5.
	/// </summary>
	private float HeightDifference(PosXZ from, PosXZ to)
	{
		return heightmap[to.x, to.z] - heightmap[from.x, from.z];
	}
}
