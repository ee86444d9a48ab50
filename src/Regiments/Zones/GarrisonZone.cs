/*
 * Holds garrison zone settings copied from a GarrisonComponent, plus side checks for placement and
 * refit. Setup refreshes the component's state before copying, and the refit rule depends on an
 * optional CapturableZone on the same object.
 */
using meldefen.Mapping.GPPoints;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Zones {
    using meldefen.Regiments.GUI;

    public class GarrisonZone : GameplayZoneBase {

        public string guid;

        public bool allowedForBlue = true;
        public bool allowedForRed = true;
        public bool allowUnconnectedSupply;
        public bool allowUnconnectedSpawn;
        public bool overrideDefaultRadius;
        public float placementRadius = 200f;
        public bool overrideStageGarrisonBG;
        public WarfareGarrisonParameters garrisonParams;

        public List<SpawnPlatoonScriptEvent> pltSpawns;

        public bool useAutoSpawns = true;

        public MultiplePointArray patrolMPA;

        public bool usePresetSpawns;

        public void Setup(GarrisonComponent garrComp) {
            garrComp.UpdateState();

            guid = garrComp.guid;
            allowedForBlue = garrComp.allowedForBlue;
            allowedForRed = garrComp.allowedForRed;
            allowUnconnectedSupply = garrComp.allowUnconnectedSupply;
            allowUnconnectedSpawn = garrComp.allowUnconnectedSpawn;
            overrideDefaultRadius = garrComp.overrideDefaultRadius;
            placementRadius = garrComp.placementRadius;
            overrideStageGarrisonBG = garrComp.overrideStageGarrisonBG;
            garrisonParams = garrComp.garrisonParams;
            // Preset spawns are used only when enabled; otherwise the field gets an empty list
            // rather than null. The preset list instance itself is kept, not copied.
            pltSpawns = garrComp.usePresetSpawns ? garrComp.presetSpawns : new List<SpawnPlatoonScriptEvent>();

            useAutoSpawns = garrComp.useAutoSpawns;
            usePresetSpawns = garrComp.usePresetSpawns;

            patrolMPA = garrComp.patrolMPA;
        }

        /// <summary>
        /// Only Blue and Red can be refused; any other side is always allowed.
        /// </summary>
        public bool AllowedForSide(eSides side) {
            if (side == eSides.Blue) {
                if (!allowedForBlue) { return false; }
            } else if (side == eSides.Red) {
                if (!allowedForRed) { return false; }
            }

            return true;
        }

        // For the current temp garrison system we have to have a capturable zone AND the same side.
        public bool AllowRefit(eSides side) {
            var capZone = GetComponent<CapturableZone>();

            // If we have no capturable zone it needs separate evaluation.
            if (null == capZone) { return allowUnconnectedSupply; }

            // With a capturable zone, refit goes only to the side currently holding it; for
            // example, Red is refused while currentSide is Blue. Without one, the side argument
            // plays no part.
            return capZone.currentSide == side;
        }
    }
}
