/*
 * A serializable key for a model part, with an optional side and position, that markers and refs
 * store and lookups compare against.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [Serializable]
    public class ModelPartQuery
    {
        public ModelPart.eModelPart part;
        public ModelPart.eModelPartSide side;

        public ModelPartQuery(ModelPart.eModelPart part) : this(part, ModelPart.eModelPartSide.NA, -1) { }

        /// <summary>
        /// A posID of -1 means any position. The inspector limits the value to -1 through 12.
        /// </summary>
        [Range(-1, 12)]
        public int posID = -1;
        public ModelPartQuery(ModelPart.eModelPart part, ModelPart.eModelPartSide side, int posID)
        {
            this.part = part;
            this.side = side;
            this.posID = posID;
        }

        public override string ToString()
        {
            return "ModelPartQuery: " + part.ToString() + " " + side.ToString() + " ID: " + posID.ToString();
        }
        /// <summary>
        /// Returns false whenever NullChecks.IsNull reports either operand, so == never matches
        /// against a missing query.
        /// </summary>
        public static bool operator ==(ModelPartQuery a, ModelPartQuery b)
        {
            if (NullChecks.IsNull(a) || NullChecks.IsNull(b)) return false;
            return a.Equals(b);
        }
        public static bool operator !=(ModelPartQuery a, ModelPartQuery b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Part must always match. Side and posID are compared only when both queries set them, so
        /// NA or -1 on either query acts as a wildcard. Example: (hull, left, 2) equals (hull, NA,
        /// -1), and (hull, NA, -1) equals (hull, right, 5), yet the left and right queries differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null) return false;

            ModelPartQuery q = obj as ModelPartQuery;
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            if (part != q.part) return false;
            if (side != ModelPart.eModelPartSide.NA && q.side != ModelPart.eModelPartSide.NA)
            {
                if (side != q.side) return false;
            }
            if (posID != -1 && q.posID != -1)
            {
                if (posID != q.posID) return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            // Side and posID are mixed into the hash only when they are set.
            int result = part.GetHashCode();
            if (side != ModelPart.eModelPartSide.NA) result ^= side.GetHashCode();
            if (posID != -1) result ^= posID.GetHashCode();
            return result;
        }


    }
}
