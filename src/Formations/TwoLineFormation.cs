using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Formations
{
    public class TwoLineFormation : AbstractCAFormation
    {
        public const float lineOffset = 50f;

        public IndexedFormation forwardLine { get; protected set; }
        public IndexedFormation rearLine { get; protected set; }

        public TwoLineFormation(List<PlatoonCore> platoons)
        {
            var plts_0 = new List<PlatoonCore>();
            var plts_1 = new List<PlatoonCore>();

            for (int ii = 0; ii < platoons.Count; ii++)
            {
                var platoon = platoons[ii];

                // Each platoon goes into exactly one line, keeping input order within it.
                if (FormationUtils.IsRearPlatoon(platoon))
                    plts_1.Add(platoon);
                else
                    plts_0.Add(platoon);
            }

            forwardLine = new IndexedFormation(plts_0);
            rearLine = new IndexedFormation(plts_1);

            allLines = new List<IndexedFormation> { forwardLine, rearLine, };
        }
        public TwoLineFormation(int capacity)
        {
            // Both lines get the same capacity and start with no platoons.
            forwardLine = new IndexedFormation(capacity);
            rearLine = new IndexedFormation(capacity);

            allLines = new List<IndexedFormation> { forwardLine, rearLine, };
        }

        public override IndexedFormation GetLine(PlatoonCore platoon)
        {
            return FormationUtils.IsRearPlatoon(platoon) ? rearLine : forwardLine;
        }

        public void SetFormationOrigin(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            // When the requested rotation is 90° or more away from the forward line's current
            // rotation, rotation.FlipAcrossY() is used instead. For example, a 120° turn is
            // replaced by the flipped rotation.
            var finalRotation = Quaternion.Angle(forwardLine.formation.rotation, rotation) >= 90f ? rotation.FlipAcrossY() : rotation;

            // The offset uses the unflipped rotation's forward, so placement follows the requested
            // direction even when the lines take the flipped orientation.
            forwardLine.formation.SetFormationOrigin(position + (rotation * Vector3.forward * 2f), finalRotation, scale);

            // With no live forward platoons the rear line takes the origin itself.
            var offset = forwardLine.livePltsCount == 0 ? 0f : 75f;
            rearLine.formation.SetFormationOrigin(position - (rotation * Vector3.forward * offset), finalRotation, scale);
        }
    }
}
