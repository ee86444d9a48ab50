using System;
using UnityEngine;

namespace meldefen {
    [Serializable]
    public class GraphEdge<T> where T : class {

        public T vertexA;
        public T vertexB;
        
        /// <summary>
        /// Rejects null ends and self-links, so every constructed edge joins two different
        /// instances.
        /// </summary>
        public GraphEdge(T nodeA, T nodeB) {
            if (nodeA == null) {
                throw new System.NullReferenceException();
            }
            if (nodeB == null) {
                throw new System.NullReferenceException();
            }
            if (nodeA == nodeB) {
                throw new ArgumentException("Link Exception: Self-connection " + nodeA + " to " + nodeB);
            }
            vertexA = nodeA;
            vertexB = nodeB;
        }
        
        /**
        * If the exact Node instances supplied have been connected, then
        *  this Link is valid and so will return true
        **/
        public bool isValid {
            get {
                return vertexA != null && vertexB != null && vertexA != vertexB;
            }
        }

        /**
        * The other Node in this Link, given one of its nodes
        * Specifically, this is using reference equality to find matches
        **/
        public T Other(T node) {
            // Because T is only constrained to class, == here compares references, not any
            // overloaded equality.
            if (vertexA == node) return vertexB;
            if (vertexB == node) return vertexA;
            // Throws rather than returning null when the node is not an end of this edge.
            throw new UnityEngine.UnityException("Link Exception: Supplied unconnected node");
        }
        

        /**
        * Checks if the supplied node is one of the two connected nodes in this Link,
        *  using reference equality
        */
        public bool Has(T node) {
            return vertexA == node || vertexB == node;
        }

        /**
        * Checks if the two supplied nodes match the two connected ones in this Link.
        * Direction does not matter.
        **/
        public bool Has(T nodeA, T nodeB) {
            return (vertexA == nodeA && vertexB == nodeB)
                || (vertexA == nodeB && vertexB == nodeA);
        }

        public static bool operator ==(GraphEdge<T> a, GraphEdge<T> b)
        {
            // A null left side is equal only to a null right side.
            if (NullChecks.IsNull(a)) {
                if (NullChecks.IsNull(b)) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return a.Equals(b);
            }
        }

        public static bool operator !=(GraphEdge<T> a, GraphEdge<T> b)
            => !(a == b);

        public override bool Equals(object obj) {
            if ((obj as GraphEdge<T>) == null)
                return false;

            var link = obj as GraphEdge<T>;
            // Direction is ignored, so an edge A-B equals an edge B-A.
            return (vertexA == link.vertexA || vertexA == link.vertexB) && (vertexB == link.vertexA || vertexB == link.vertexB);
        }

        public override int GetHashCode() {
            // Addition is order-independent, so A-B and B-A get the same hash, which keeps hashing
            // in step with Equals.
            return vertexA.GetHashCode() + vertexB.GetHashCode();
        }

    }
}
