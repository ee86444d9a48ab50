/*
 * Fixed target point that is optionally snapped to ground height at construction, never moves, and
 * always reports itself as valid and of the Soft subtype.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class IndividualPointTarget : IIndividualTarget
    {
        public Vector3 position { get; protected set; }
        public Vector3 velocity => Vector3.zero;

        public IndividualPointTarget(Vector3 pos, bool alignToGround)
        {
            position = alignToGround ? MapHeightQueries.GetAlignedPosition(pos) : pos;
        }

        public bool isValidAsIndividual => true;

        public eIndivTargetSubtype subtype => eIndivTargetSubtype.Soft;
    }
}
