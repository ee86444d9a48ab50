/*
 * Grants extra rewards during a procedural operation stage. Setup stores the nexus, which
 * OnSceneSetUp needs to pick the play node zones not held by Blue and to subscribe to their
 * capture events and to unit removals. A zone taken by Blue from White adds random countdown time
 * once. Each Red unit killed by a Blue commander adds to a running OP total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpExtraGainsManager : SceneBehaviour
    {
        private ProcOpStageParams stageDesc;
        private ProcOpInitNexus nexus;
        private ProcOpGameMode gameMode;
        private CountdownTimeModule timer;

        private List<NodeZone> gainableZones;

        /// <summary>
        /// A float, so fractional kill rewards accumulate until something floors them, as
        /// ProcessOPGainForKills does with its float argument.
        /// </summary>
        public float totalOPKillGain = 0;

        private static SingletonAccessor<ProcOpExtraGainsManager> ia = new SingletonAccessor<ProcOpExtraGainsManager>(true);
        public static ProcOpExtraGainsManager active { get { return ia.instance; } }

        public void Setup(ProcOpInitNexus nexus)
        {
            this.nexus = nexus;
            this.stageDesc = nexus.gmSetup.stageDesc;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            this.gameMode = (ProcOpGameMode)GameController.active.gameMode;
            this.timer = (CountdownTimeModule)GameController.active.timeModule;

            // The eligible set is fixed here, so zones already Blue at setup never give time.
            gainableZones = nexus.zoneManager.playNodeZones.Where(z => !z.core.allegiance.BelongsTo(eSides.Blue)).ToList();
            gainableZones.ForEach(n => n.ZoneCapturedEvent += ZoneCapturedHandler);

            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        private void OnDisable()
        {
            // Unsubscribes from all play node zones, a superset of those subscribed; removing a
            // handler that was never added is a no-op for C# events.
            nexus.zoneManager.playNodeZones.ForEach(n => n.ZoneCapturedEvent -= ZoneCapturedHandler);
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }

        private void ZoneCapturedHandler(CapturableZone zone, eSides prevSide, eSides curSide, bool isSilent)
        {
            if (isSilent) return;
            if (!gainableZones.Contains(zone)) return;

            // Only a White-to-Blue change counts, so taking a zone directly from Red gives
            // nothing.
            if (prevSide == eSides.White && curSide == eSides.Blue)
            {
                int extraTime = Mathf.RoundToInt(stageDesc.extraTimePerNode.randomValue);
                timer.AddTime(extraTime);
                // Removing the zone stops a recapture from paying twice. The time is added even
                // when it rounds to 0, but the floating message needs at least 1 second.
                gainableZones.Remove(zone as NodeZone);
                if (extraTime >= 1)
                    FloatingMessagesManager.active.AddMessage(zone.core.position + Vector3.up * 50,
                        "+" + TimerManager.TimeToString(extraTime), Color.white, 8f, 1.33f);                
            }
        }

        private void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
        {
            // Removals without death data are ignored.
            if (uded == null) return;

            if (uded.loss.side == eSides.Red && uded.killingCmdr.side == eSides.Blue)
            {
                // The reward is the unit's per-unit price times UnitDPsToOPs, so a unit priced 150
                // at 0.2 adds 30.
                float op = stageDesc.UnitDPsToOPs * uded.loss.platoon.parameters.pricePerUnit;
                this.totalOPKillGain += op;
            }
        }
    }
}
