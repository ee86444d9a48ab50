/*
 * Holds the reference-and-position items that BVHNode sorts and tests. TreeObject treats its item
 * as a point on the XZ plane, while TreeBoundedObject adds a box for overlap tests.
 */
using UnityEngine;

namespace meldefen
{
    [System.Serializable]
	public class TreeObject<T> : ITreeObject<T>
	{
		public T _reference;
		public Vector3 _position;
		public T reference { get { return _reference; } }
		public Vector3 position { get { return _position; } }
		public Bounds bounds { get; protected set; }

		public TreeObject(T reference, Vector3 position)
		{
			_reference = reference;
			// The stored position drops y, but bounds below is built from the unflattened position
			// with zero size.
			_position = new Vector3(position.x, 0, position.z);
			bounds = new Bounds(position, Vector3.zero);
		}

		public virtual bool IntersectsWith(Bounds bounds)
		{
			return bounds.Contains(position);
		}
	}

    [System.Serializable]
	public class TreeBoundedObject<T> : TreeObject<T>, ITreeObject<T>
	{
		public TreeBoundedObject(T reference, Vector3 position, Bounds bounds) : base(reference, position)
		{
			base.bounds = bounds;
		}

		/// <summary>
		/// Here overlap is box against box, whereas the base only checks whether the query box
		/// contains the flattened position.
		/// </summary>
		public override bool IntersectsWith(Bounds bounds)
		{
			return this.bounds.Intersects(bounds);
		}
	}
}
