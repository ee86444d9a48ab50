/*
 * Runs an attack match on a countdown clock and judges it by victory points from VPBank. The match
 * ends when time runs out or either side reaches the VP limit. The outcome grades the result by
 * the point gap as a share of maxPoints.
 */
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class AtkGameMode : GameModeBase {
        public AtkParameters parameters;
        public AtkGameModeSetup gmSetup;
        public VPBank vpBank => VPBank.active;

        public void Init(AtkParameters parameters, AtkGameModeSetup gmSetup, AtkVPModule vpm) {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
            CountdownTimeModule timeMod = this.gameObject.AddComponent<CountdownTimeModule>();
            timeMod.Init(gmSetup.timeLimitInSeconds);
            this.timeModule = timeMod;
        }

        public override bool CheckEndCondition() {
            if (timeModule.isDone) return true;
            if (vpBank.RedVPs >= gmSetup.vpLimit) return true;
            if (vpBank.BlueVPs >= gmSetup.vpLimit) return true;

            return false;
        }

        /// <summary>
        /// Blue 90, Red 10 and maxPoints 100 give t 0.8, a Decisive Blue result. Ties go to Red.
        /// Any gap below half of maxPoints is reported as a Decisive Red result, whichever side
        /// leads.
        /// </summary>
        public override void GetOutcome(out eSides winningSide, out eGameResult result) {
            winningSide = vpBank.BlueVPs > vpBank.RedVPs ? eSides.Blue : eSides.Red;
            float vpDiff = Mathf.Abs(vpBank.BlueVPs - vpBank.RedVPs);
            int totalVPs = vpBank.maxPoints;
            float t = vpDiff / totalVPs;
            
            if (t >= 0.85f) result = eGameResult.Total;
            else if (t >= 0.7f) result = eGameResult.Decisive;
            else if (t >= 0.5f) result = eGameResult.Marginal;

            else {
                winningSide = eSides.Red;
                result = eGameResult.Decisive;
            }
        }
    }
}
