/*
 * Static-defence game mode. It owns a countdown time module, ends when the countdown is done or
 * Blue has no VPs left, and grades the outcome by the share of Blue VPs remaining. While it is
 * active, blue ground platoons are made always entrenchable as they spawn.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefGameMode : GameModeBase
    {
        public StatDefParameters parameters;
        public StatDefGameModeSetup gmSetup;

        public VPBank vpBank => VPBank.active;
        
        /// <summary>
        /// Init must be called once; it adds the countdown component and subscribes the spawn
        /// handler, which OnSessionEnd unsubscribes.
        /// </summary>
        public void Init(StatDefParameters parameters, StatDefGameModeSetup gmSetup) {
            this.parameters = parameters;
            this.gmSetup = gmSetup;

            var countdown = gameObject.AddComponent<CountdownTimeModule>();
            countdown.Init(gmSetup.timeLimitInSeconds);
            timeModule = countdown;

            PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
        }

        public override void OnSessionEnd(eSessionEndType endType)
        {
            base.OnSessionEnd(endType);
            PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
        }

        public override bool CheckEndCondition()
        {
            // Ends when time runs out or Blue's VPs reach zero or below.
            return timeModule.isDone || !(vpBank.BlueVPs > 0);
        }

        /// <summary>
        /// Grades by the remaining share of Blue's maximum VPs. At 90% or more Blue wins Total, at
        /// 75% Decisive and at 50% Marginal. At 35% or more Red wins Marginal, and below that
        /// Decisive. For example, 800 of 1000 gives 0.8, a Blue Decisive win. Red never gets a
        /// Total result here.
        /// </summary>
        public override void GetOutcome(out eSides winningSide, out eGameResult result) {
            var maxPoints = vpBank.maxPoints;
            var percentage = (float)vpBank.BlueVPs / (float)maxPoints;

            if (percentage >= 0.90f) {
                winningSide = eSides.Blue;
                result = eGameResult.Total;
            }
            else if (percentage >= 0.75f) {
                winningSide = eSides.Blue;
                result = eGameResult.Decisive;
            }
            else if (percentage >= 0.5f) {
                winningSide = eSides.Blue;
                result = eGameResult.Marginal;
            }
            else if (percentage >= 0.35f) {
                winningSide = eSides.Red;
                result = eGameResult.Marginal;
            }
            else {
                winningSide = eSides.Red;
                result = eGameResult.Decisive;
            }
        }

        protected void PlatoonSpawnedHandler(PlatoonCore plt) {
            // Helicopters are left alone; every other blue platoon can always dig in.
            if(plt.side == eSides.Blue && !plt.parameters.isHelicopter) {
                plt.trench.isAlwaysEntrencheable = true;
            }
        }
    }
}
