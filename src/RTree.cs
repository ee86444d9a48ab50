/*
 * Wraps the RTree library's tree so callers can use Unity Bounds and Vector3. Each box or point is
 * converted to the library's Rectangle or Point before adding, intersecting or
 * nearest-within-radius lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
	public class RTree<T>
	{
		RTree.RTree<T> tree;

		public int count { get { return tree.Count; } }

		public RTree()
		{
			tree = new RTree.RTree<T>(10, 1);
		}

		public void Add(Bounds bounds, T obj)
		{
			tree.Add(BoundsToRect(bounds), obj);
		}

		public List<T> Intersects(Bounds bounds)
		{
			return tree.Intersects(BoundsToRect(bounds));
		}

		public List<T> Nearest(Vector3 point, float radius)
		{
			return tree.Nearest(VectorToPoint(point), radius);
		}

		private RTree.Point VectorToPoint(Vector3 point)
		{
			return new RTree.Point(point.x, point.y, point.z);
		}

		private RTree.Rectangle BoundsToRect(Bounds bounds)
		{
			// Passes the x and y minimum and maximum first and the z range last.
			return new RTree.Rectangle(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y, bounds.min.z, bounds.max.z);
		}
	}
}
