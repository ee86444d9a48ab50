/*
 * Builds a point hierarchy over objects placed on the XZ plane and answers nearest-object and
 * box-overlap queries on it. BVHTree wraps each reference and position in a TreeObject or
 * TreeBoundedObject and hands that list to a root BVHNode. The root's constructor recurses,
 * splitting its objects into four XZ quarters until a node holds one object or objects that all
 * share a position. Queries start at the root and walk down. Closest lookups follow one child per
 * level, while overlap lookups visit every child whose box meets the query box.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace meldefen
{
	public class BVHNode<T>
	{
		/// <summary>
		/// Box grown from the parent's region to enclose every object's bounds. Queries prune and
		/// rank children by it, and RefitObjectChanged can only enlarge it.
		/// </summary>
		public Bounds nodeBounds;
		public List<BVHNode<T>> children;
		public bool isLeaf;
		public int depth;
		/// <summary>
		/// Filled only on leaves, where it is the very list passed to the constructor; inner nodes
		/// keep an empty list.
		/// </summary>
		public List<ITreeObject<T>> items;
		/// <summary>
		/// Box around object positions only, not their bounds, used to cut the four child quarters.
		/// </summary>
		private Bounds splitBounds;

		/// <summary>
		/// Takes ownership of objects: on inner nodes each object claimed by a quarter is removed
		/// from this list. Children start from their quarter box as parentBounds, so a child's
		/// nodeBounds always contains its whole quarter.
		/// </summary>
		public BVHNode(Bounds parentBounds, List<ITreeObject<T>> objects, int depth)
		{
			this.depth = depth;
			children = new List<BVHNode<T>>();

			// compute this node bounds
			// by combining the bounds of given objects
			nodeBounds = parentBounds;
			splitBounds = parentBounds;
			for (int i = 0; i < objects.Count; i++)
			{
				nodeBounds.Encapsulate(objects[i].bounds);
				splitBounds.Encapsulate(objects[i].position);
			}

			// if this node should be a leaf
			// or it has an overlapping position,
			// store it as a list of items under this node
			if (objects.Count == 1 || ObjectsOnSamePosition(objects))
			{
				// Reached for one object, for objects sharing one position, and for an empty list,
				// where ObjectsOnSamePosition finds no differing pair and returns true.
				isLeaf = true;
				items = objects;
				return;
			}
			else
			{
				isLeaf = false;
				items = new List<ITreeObject<T>>();
			}

			//Split the space into four quarters, NW - NE - SW - SE
			//Construct a children node out of every non-empty quarter 
			//by recursing the constructor

			for (int q = 0; q < 4; q++)
			{
				// Each object goes to the first quarter, in order 0 to 3, whose box contains its
				// position. SplitTreeObjects removes it from objects, so a position on a shared
				// edge is never placed in two children. Empty quarters create no child, so every
				// child holds at least one object.
				var newBounds = FormQuarterBounds(q);
				var objectsInNode = SplitTreeObjects(ref objects, newBounds);
				if (objectsInNode.Count > 0) children.Add(new BVHNode<T>(newBounds, objectsInNode, depth + 1));
			}
		}

		/// <summary>
		/// Returns false at the first pair with different positions; empty and one-item lists give
		/// true.
		/// </summary>
		private bool ObjectsOnSamePosition(List<ITreeObject<T>> objects)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				for (int j = i + 1; j < objects.Count; j++)
				{
					if (objects[i].position != objects[j].position) return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Quarters 0 and 1 take the +x half and 2 and 3 the -x half; even quarters take +z and odd
		/// ones -z. Each quarter has half the size of splitBounds on every axis. Example: center
		/// (0,0,0) and extents (4,0,2) with quarter 1 give offset (2,0,-1), center (2,0,-1) and
		/// size (4,0,2).
		/// </summary>
		private Bounds FormQuarterBounds(int splitQuarter)
		{
			var half = new Vector3();
			half.x = splitBounds.extents.x / 2;
			half.x = splitQuarter < 2 ? half.x : -half.x;
			half.z = splitBounds.extents.z / 2;
			half.z = splitQuarter % 2 == 0 ? half.z : -half.z;
			var quarterCenter = splitBounds.center + half;

			return new Bounds(quarterCenter, splitBounds.size / 2);
		}

		/// <summary>
		/// The splitBounds parameter here is the quarter box and hides the field of the same name.
		/// Matches are collected first and removed afterwards, so the list is not changed while
		/// FindAll scans it.
		/// </summary>
		private List<ITreeObject<T>> SplitTreeObjects(ref List<ITreeObject<T>> listSource, Bounds splitBounds)
		{
			var treeObjects = new List<ITreeObject<T>>();
			treeObjects = listSource.FindAll(t => splitBounds.Contains(t.position));
			foreach (var obj in treeObjects)
			{
				listSource.Remove(obj);
			}
			return treeObjects;
		}

		/// <summary>
		/// Grows this node's bounds to take in the object where the adapter now places it.
		/// </summary>
		public void RefitObjectChanged(DataStructures.IBVHNodeAdapter<T> adapter, T obj)
		{
			// The object is taken as a cube centred on its current position with a side of twice
			// its radius, so radius 1.5 adds a 3x3x3 box. Only this node grows; parents and
			// children are untouched, and the box never shrinks.
			nodeBounds.Encapsulate(new Bounds(adapter.GetObjectPos(obj), Vector3.one * (2 * adapter.GetRadius(obj))));
		}

		public bool OverlapsWith(Bounds bounds)
		{
			return bounds.Intersects(nodeBounds);
		}

		/// <summary>
		/// SqrDistance is zero for a point inside the box, so any child containing the point ranks
		/// as distance 0.
		/// </summary>
		public float DistanceTo(Vector3 point)
		{
			return Mathf.Sqrt(nodeBounds.SqrDistance(point));
		}

		/// <summary>
		/// Descends greedily: at each inner node it moves to the child whose box is nearest the
		/// point, and at the leaf it reaches it returns the first item's reference. Returns false
		/// for a node with no items and no children, which is what a tree built from empty lists
		/// has.
		/// </summary>
		public bool TryGetClosestObject(Vector3 point, out T closestObject)
		{
			closestObject = default(T);
			if (items.Count == 0 && children.Count == 0) return false;
			if (isLeaf)
			{
				closestObject = items[0].reference;
				return true;
			}
			else
			{
				var targetChild = GetClosestNode(point);
				return targetChild.TryGetClosestObject(point, out closestObject);
			}
		}

		/// <summary>
		/// Same descent as TryGetClosestObject, but returns the leaf's first stored position (y
		/// flattened to 0 by TreeObject) instead of its reference.
		/// </summary>
		public bool TryGetClosestPosition(Vector3 point, out Vector3 closestPosition)
		{
			closestPosition = Vector3.zero;
			if (items.Count == 0 && children.Count == 0) return false;
			if (isLeaf)
			{
				closestPosition = items[0].position;
				return true;
			}
			else
			{
				var targetChild = GetClosestNode(point);
				return targetChild.TryGetClosestPosition(point, out closestPosition);
			}
		}

		/// <summary>
		/// Assumes at least one child. The comparison is strict less-than, so on a tie the earlier
		/// child in quarter order wins.
		/// </summary>
		BVHNode<T> GetClosestNode(Vector3 point)
		{
			BVHNode<T> targetChild = children[0];
			for (int i = 0; i < children.Count; i++)
			{
				if (children[i].DistanceTo(point) < targetChild.DistanceTo(point))
					targetChild = children[i];
			}
			return targetChild;
		}

		/// <summary>
		/// A leaf tests only its first item, then adds all of its items, since a multi-item leaf
		/// holds objects at one shared position; for a TreeBoundedObject that test uses the first
		/// item's own bounds. Inner nodes skip children whose nodeBounds miss the query box. Leaf
		/// children are handled in place, and child.items[0] always exists because children are
		/// created only with at least one object.
		/// </summary>
		public void GetOverlappingObjects(ref List<T> results, Bounds bounds)
		{
			if (isLeaf)
			{
				if (items.Count > 0 && items[0].IntersectsWith(bounds)) results.AddRange(items.Select(item => item.reference).ToList());
				return;
			}
			for (int i = 0; i < children.Count; i++)
			{
				var child = children[i];
				if (child.OverlapsWith(bounds))
				{
					if (child.isLeaf && child.items[0].IntersectsWith(bounds)) results.AddRange(child.items.Select(item => item.reference).ToList());
					else child.GetOverlappingObjects(ref results, bounds);
				}
			}
		}

		/// <summary>
		/// Works like GetOverlappingObjects but collects stored positions instead of references.
		/// </summary>
		public void GetOverlappingPositions(ref List<Vector3> results, Bounds bounds)
		{
			if (isLeaf)
			{
				if (items.Count > 0 && items[0].IntersectsWith(bounds)) results.AddRange(items.Select(item => item.position).ToList());
				return;
			}
			for (int i = 0; i < children.Count; i++)
			{
				var child = children[i];
				if (child.OverlapsWith(bounds))
				{
					if (child.isLeaf && child.items[0].IntersectsWith(bounds)) results.AddRange(child.items.Select(item => item.position).ToList());
					else child.GetOverlappingPositions(ref results, bounds);
				}
			}
		}

		/// <summary>
		/// Draws every node's box when drawBounds is set, and at leaves the first item's position
		/// as a point, then recurses into all children.
		/// </summary>
		public void Visualize(bool drawBounds = true)
		{
			if (drawBounds)
				DrawBounds();
			DrawPoint();
			children.ForEach(c => c.Visualize(drawBounds));
		}

		/// <summary>
		/// Draws only nodes whose depth equals the argument, with the root at depth 0, but still
		/// recurses through the whole tree to find them.
		/// </summary>
		public void Visualize(int depth, bool drawBounds = true)
		{
			if (drawBounds && this.depth == depth) DrawBounds();
			if (this.depth == depth) DrawPoint();
			children.ForEach(c => c.Visualize(depth, drawBounds));
		}

		void DrawBounds()
		{
			Visualizer.basics(eVisType.Gizmo).Bounds(nodeBounds, Color.green);
		}

		void DrawPoint()
		{
			if (isLeaf && items.Count > 0) Visualizer.primitives(eVisType.Gizmo).Point(items[0].position, Color.yellow, 5);
		}
	}

	public class BVHTree<T>
	{
		[SerializeField, HideInInspector] public BVHNode<T> rootNode;

		/// <summary>
		/// These hold the very lists passed to the constructor, so the caller's later edits show
		/// here but do not rebuild the tree.
		/// </summary>
		public List<T> objectsFlat;
		public List<Vector3> positionsFlat;

		/// <summary>
		/// Throws when the two lists differ in length. The root starts from a default Bounds, a
		/// zero-size box at the origin, so the root's box always contains the origin.
		/// </summary>
		public BVHTree(List<T> objRefs, List<Vector3> objPositions)
		{
			if (objRefs.Count != objPositions.Count)
				throw new System.Exception("Objects and their positions list lengths don't match");

			objectsFlat = objRefs;
			positionsFlat = objPositions;

			var treeObjects = new List<ITreeObject<T>>();
			for (int i = 0; i < objRefs.Count; i++)
			{
				var treeObj = new TreeObject<T>(objRefs[i], objPositions[i]);
				treeObjects.Add(treeObj);
			}
			rootNode = new BVHNode<T>(new Bounds(), treeObjects, 0);
		}

		/// <summary>
		/// Like the constructor above, but each object carries its own box, which overlap queries
		/// and node boxes use; objBounds is read in step with objRefs.
		/// </summary>
		public BVHTree(List<T> objRefs, List<Vector3> objPositions, List<Bounds> objBounds)
		{
			if (objRefs.Count != objPositions.Count)
				throw new System.Exception("Objects and their positions list lengths don't match");

			objectsFlat = objRefs;
			positionsFlat = objPositions;

			var treeObjects = new List<ITreeObject<T>>();
			for (int i = 0; i < objRefs.Count; i++)
			{
				var treeObj = new TreeBoundedObject<T>(objRefs[i], objPositions[i], objBounds[i]);
				treeObjects.Add(treeObj);
			}
			rootNode = new BVHNode<T>(new Bounds(), treeObjects, 0);
		}

		public bool TryGetClosestObject(Vector3 point, out T closestObj)
		{
			return rootNode.TryGetClosestObject(point, out closestObj);
		}

		public bool TryGetClosestPosition(Vector3 point, out Vector3 closestPos)
		{
			return rootNode.TryGetClosestPosition(point, out closestPos);
		}

		public List<T> GetOverlappingObjects(Bounds bounds)
		{
			var results = new List<T>();
			rootNode.GetOverlappingObjects(ref results, bounds);
			return results;
		}

		public List<Vector3> GetOverlappingPositions(Bounds bounds)
		{
			var results = new List<Vector3>();
			rootNode.GetOverlappingPositions(ref results, bounds);
			return results;
		}

		public void Visualize(bool drawBounds = true)
		{
			rootNode.Visualize(drawBounds);
		}
		public void Visualize(int depth, bool drawBounds = true)
		{
			rootNode.Visualize(depth, drawBounds);
		}
	}
}
