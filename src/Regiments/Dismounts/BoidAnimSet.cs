/*
 * Holds the animation state names for one soldier figure: an idle state and four movement
 * directions. It stores an int hash for each name and picks one of those hashes from a movement
 * vector that is split into forward and sideways parts. Equals and GetHashCode compare only the
 * five hashes, never the name strings.
 */
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    [System.Serializable]
    public class BoidAnimSet
    {
        public int idleHash;
        public int fwdHash;
        public int backHash;
        public int leftHash;
        public int rightHash;

        public string idle;
        public string fwd;
        public string back;
        public string left;
        public string right;

        public BoidAnimSet(string idle, string fwd, string back, string left, string right)
        {
            this.idle = idle;
            this.fwd = fwd;
            this.back = back;
            this.left = left;
            this.right = right;

            // The hashes are computed here only, so assigning a name field later leaves its hash
            // unchanged.
            this.idleHash = StringToHash(idle);
            this.fwdHash = StringToHash(fwd);
            this.backHash = StringToHash(back);
            this.rightHash = StringToHash(right);
            this.leftHash = StringToHash(left);
        }

        /// <summary>
        /// If both inputs are within 0.01 of zero, the result is idle. Otherwise the axis with the
        /// larger magnitude wins, and a tie goes to forward/back; a value of zero on the winning
        /// axis counts as positive. Examples: fwd -0.5 and side 0.3 give back; fwd 0.2 and side
        /// -0.6 give left.
        /// </summary>
        public int SelectAnim(float fwd, float side)
        {
            if (Mathf.Abs(fwd) <= 0.01f && Mathf.Abs(side) <= 0.01f)
            {
                return idleHash;
            }
            if (Mathf.Abs(fwd) >= Mathf.Abs(side))
            {
                if (fwd >= 0)
                {
                    return fwdHash;
                }
                return backHash;
            }
            if (side >= 0)
            {
                return rightHash;
            }
            return leftHash;
        }

        /// <summary>
        /// A null name throws a NullReferenceException here.
        /// </summary>
        public static int StringToHash(string str)
        {
            return str.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var animSet = obj as BoidAnimSet;
            if (animSet == null)
            {
                return false;
            }

            return idleHash == animSet.idleHash && fwdHash == animSet.fwdHash && backHash == animSet.backHash && leftHash == animSet.leftHash && rightHash == animSet.rightHash;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked arithmetic lets the 17/23 combination wrap on overflow instead of
                // throwing. It uses the same five hashes as Equals, so the two methods stay
                // consistent.
                int hash = 17;
                hash = hash * 23 + idleHash;
                hash = hash * 23 + fwdHash;
                hash = hash * 23 + backHash;
                hash = hash * 23 + leftHash;
                hash = hash * 23 + rightHash;
                return hash;
            }
        }
    }
}
