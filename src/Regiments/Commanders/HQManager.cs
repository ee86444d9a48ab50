/*
 * Each scene update marks every Blue and Red platoon as inside or outside HQ radius. For one side
 * it collects that side's HQ platoons into a reused list, then checks each platoon of the same
 * side against them, so HQs only cover their own side.
 */
using meldefen.Regiments.Platoons;
using System.Collections.Generic;

namespace meldefen.Regiments.Commanders {
    public class HQManager : SceneBehaviour {
        List<PlatoonCore> hqPlts = new List<PlatoonCore>(25);

        protected override void SceneUpdate() {
            ProcessSide(eSides.Blue);
            ProcessSide(eSides.Red);
        }

        void ProcessSide(eSides side) {
            if (side == eSides.White) {
                return;
            }

            var plts = side == eSides.Blue ? GameQueries.bluePlatoons : GameQueries.redPlatoons;

            // collect

            hqPlts.Clear();

            for (int i = 0; i < plts.Count; i++) {
                var p = plts[i];
                if (p.parameters.isHQ) {
                    hqPlts.Add(p);
                }
            }

            // process

            for (int i = 0; i < plts.Count; i++) {
                var p = plts[i];
                ProcessPlatoon(p);
            }

        }

        void ProcessPlatoon(PlatoonCore plt) {
            if (IsInRangeOfHQ(plt)) {
                plt.modifiers.EnableAffect(eAffectType.Affect_InHQRadius);
            } else {
                plt.modifiers.DisableAffect(eAffectType.Affect_InHQRadius);
            }
        }

        bool IsInRangeOfHQ(PlatoonCore plt) {
            for (int i = 0; i < hqPlts.Count; i++) {
                var hqPlt = hqPlts[i];
                // Radius is halved when the HQ's commander is affected by ECM, so 300 becomes 150.
                // The first HQ in range ends the search, and HQ platoons also check against
                // themselves.
                var maxDist = hqPlt.parameters.HQRadius * (hqPlt.commander.HQManager.isAffectedByECM ? 0.5f : 1);
                var dist = plt.DistanceTo(hqPlt.positionXZ);
                if (dist <= maxDist) {
                    return true;
                }
            }
            return false;
        }
    }
}
