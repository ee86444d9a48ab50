/*
 * Holds the mode's setup and decides when and how a match ends. The end check reads a countdown
 * set to the setup's time limit, the zone monitor's used-zone count and the VP bank. The outcome
 * grades Blue's share of the bank's maximum points. Init must run before either check.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefGameMode : GameModeBase
    {
        public MobDefParameters parameters;
        public MobDefGameModeSetup gmSetup;
        public MobDefZoneMonitor zMon;
        public int totalZonesCount { get; protected set; }
        public VPBank vpBank => VPBank.active;

        public void Init(MobDefParameters parameters, MobDefGameModeSetup gmSetup, MobDefZoneMonitor zMon)
        {
            this.parameters = parameters;
            this.gmSetup = gmSetup;
            this.zMon = zMon;
            var timeModule = gameObject.AddComponent<CountdownTimeModule>();
            timeModule.Init(gmSetup.timeLimitInSeconds);
            this.timeModule = timeModule;
            // Example: vpLimit 900 and zonePointCount 300 give CeilToInt(3) + 1 = 4 zones.
            totalZonesCount = Mathf.CeilToInt(gmSetup.vpLimit / parameters.zonePointCount) + 1;
        }

        public override bool CheckEndCondition()
        {
            // The match ends when time runs out, when more than totalZonesCount zones have been
            // used, or when either side reaches the VP limit.
            return timeModule.isDone ||
                   zMon.zonesUsed > totalZonesCount ||
                   vpBank.RedVPs >= gmSetup.vpLimit ||
                   vpBank.BlueVPs >= gmSetup.vpLimit;
        }

        public override void GetOutcome(out eSides winningSide, out eGameResult result)
        {
            int maxPoints = vpBank.maxPoints;
            // Example: 700 of 1000 max points is 0.7, a Marginal Blue win. 0.8 is Decisive and 0.9
            // or more is Total. Anything below 0.6 is a Decisive Red win.
            float blueFraction = (float)vpBank.BlueVPs / maxPoints;

            if (blueFraction >= 0.9f)
            {
                winningSide = eSides.Blue;
                result = eGameResult.Total;
                return;
            }
            else if (blueFraction >= 0.75f)
            {
                winningSide = eSides.Blue;
                result = eGameResult.Decisive;
                return;
            }
            else if (blueFraction >= 0.6f)
            {
                winningSide = eSides.Blue;
                result = eGameResult.Marginal;
                return;
            }

            winningSide = eSides.Red;
            result = eGameResult.Decisive;
        }
    }
}
