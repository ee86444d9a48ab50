/*
 * Serializable undirected edge between two MapPathNodes; self-connections are rejected and
 * equality ignores the order of the ends.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
	/// <summary>
	/// Represents a connection between two nodes
	/// </summary>
	[Serializable]
	public class MapPathConnection
	{
		public MapPathNode nodeA;
		public MapPathNode nodeB;

		public MapPathConnection(MapPathNode nodaA, MapPathNode nodeB)
		{
			if (nodaA == nodeB) throw new ArgumentException("MapPathConnection Exception: Self-connection");
			
			nodeA = nodaA;
			this.nodeB = nodeB;
		}
		public MapPathNode Other(MapPathNode node)
		{
			// Returns the opposite end; throws for a node that is on neither end.
			if (nodeA == node) return nodeB;
			if (nodeB == node) return nodeA;
			throw new UnityException("MapPathConnection Exception: Supplied unconnected node");
		}
		public bool Has(MapPathNode node)
		{
			return nodeA == node || nodeB == node;
		}
		public bool Has(MapPathNode nodeA, MapPathNode nodeB)
		{
			// Matches in either order: Has(B, A) is true for a connection built as (A, B).
			return (this.nodeA == nodeA && this.nodeB == nodeB) || (this.nodeA == nodeB && this.nodeB == nodeA);
		}
        
		
		//Equality - This thing seems to live a separate life compared to a monobehaviour
		public static bool operator ==(MapPathConnection a, MapPathConnection b)
		{
			//Exception: Both null
			if (a.IsNull())
				if (b.IsNull())
					return true;
				else
					return false;
			
			return a.Equals(b);
		}public static bool operator !=(MapPathConnection a, MapPathConnection b)
		{
			return !(a == b);
		}
		
		public override bool Equals(object obj)
		{
			var castedObj = obj as MapPathConnection;
			// This uses the overloaded operator; a non-null castedObj goes through Equals(null),
			// which stops at this same check and returns false.
			if (castedObj == null) return false;

			return (nodeA == castedObj.nodeA || nodeA == castedObj.nodeB) && (nodeB == castedObj.nodeA || nodeB == castedObj.nodeB);
		}

		// This could introduce collision glitches
		public override int GetHashCode()
		{
			// The sum is order-independent, so (A, B) and (B, A) hash alike, in line with Equals.
			return nodeA.GetHashCode() + nodeB.GetHashCode();
		}
		
	}
}
