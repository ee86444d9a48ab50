/*
 * Gives resources every second to the commanders of whichever side currently owns the zone, using
 * per-phase amounts from EconomicsZoneData. The income coroutine starts in OnEnable and is stopped
 * in OnDisable.
 */
using System.Collections;
using System.Linq;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    [System.Serializable]
    public class EconomicsZoneData
    {
        /// <summary>
        /// Every gain is given as a per-phase amount, and AddForCommander converts it into a
        /// per-second step.
        /// </summary>
        public float DPGainPerPhase;
        public float TPGainPerPhase;
        /// <summary>
        /// When true and the owner is the active player's side, only the active player is paid. For
        /// any other owning side, all of its commanders are paid either way.
        /// </summary>
        public bool applyOnlyForPlayer = true;
        public float SPGainPerPhase = 100;
    }
    
    public class EconomicsZone : GameplayZoneBase
    {
        public EconomicsZoneData ezd;

        protected override void OnEnable() {
            base.OnEnable();
            StartCoroutine(IncomeCoroutine());
        }

        protected override void OnDisable() {
            base.OnDisable();
            StopAllCoroutines();
        }

        /// <summary>
        /// Waits for zone setup first, because core's allegiance is read in the loop. One
        /// WaitForSeconds is reused between payouts.
        /// </summary>
        private IEnumerator IncomeCoroutine() {
            
            while (!isSetUpDone) yield return null;
            WaitForSeconds wfs = new WaitForSeconds(1);
            while (true) {
                eSides side = core.allegiance.GetCurrentSide();
                // A White, meaning neutral, zone gives nothing.
                if (side != eSides.White) {
                    if (ezd.applyOnlyForPlayer && side == GameQueries.activePlayer.side) {
                        AddForCommander(GameQueries.activePlayer);
                    }
                    else {
                        var cmdrs = GameQueries.GetCommandersFor(side).ToList();
                        for (int i = 0; i < cmdrs.Count; i++) {
                            Commander cmdr = cmdrs[i];
                            AddForCommander(cmdr);
                        }

                    }
                }

                yield return wfs;
            }
        }
        
        /// <summary>
        /// Amount is the per-phase value divided by 20 and scaled by the one-second interval of the
        /// coroutine that calls it.
        /// </summary>
        void AddForCommander(Commander cmdr) {
            // A DPGainPerPhase of 40 adds 2 deployment points each second, and the default
            // SPGainPerPhase of 100 adds 5 supply points.
            cmdr.deploymentPoints.AddDPs(ezd.DPGainPerPhase / 20f * 1f);
            PlayerCommander playerCmdr = cmdr as PlayerCommander;
            // Supply points go only to player commanders that have a supplyPoints component.
            if (playerCmdr != null && playerCmdr.supplyPoints.isNotNull()) 
                playerCmdr.supplyPoints.AddSPs(ezd.SPGainPerPhase / 20f * 1f);
            cmdr.TAPoints.AddTP(ezd.TPGainPerPhase/20f * 1f);
        }

    }
}
