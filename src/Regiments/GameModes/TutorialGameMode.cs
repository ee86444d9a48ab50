/*
 * Tutorial game mode that runs on a free time module and never ends on its own; asked for an
 * outcome, it reports a decisive Blue win.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class TutorialGameMode : GameModeBase {
        public VPBank vpBank => VPBank.active;

        public void Init() {
            var fTime = gameObject.AddComponent<FreeTimeModule>();
            fTime.Init();
            timeModule = fTime;
        }

        /// <summary>
        /// Returning false means this check never ends the session.
        /// </summary>
        public override bool CheckEndCondition() {
            return false;
        }

        public override void GetOutcome(out eSides winningSide, out eGameResult result) {
            winningSide = eSides.Blue;
            result = eGameResult.Decisive;
        }
    }
}
