/*
 * Grants extra rewards during a Warfare stage. Setup stores the nexus. OnSceneSetUp then gets the
 * game mode and countdown timer, records the play zones not held by Blue at that moment, and
 * subscribes to their capture events and to unit removal. The first White-to-Blue capture of a
 * recorded zone adds random time to the timer and drops the zone, so each zone pays once. Red
 * units killed by a Blue commander add OP to totalOPKillGain. The instance is reachable through
 * active.
 */
using meldefen.Localization;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class WarfareExtraGainsManager : SceneBehaviour {
        private WarfareStageDescriptor stageDesc;
        private WarfareInitNexus nexus;
        private WarfareGameMode gameMode;
        private CountdownTimeModule timer;

        private List<NodeZone> gainableZones;
        public float totalOPKillGain = 0f;

        private static SingletonAccessor<WarfareExtraGainsManager> ia = new SingletonAccessor<WarfareExtraGainsManager>(true);
        public static WarfareExtraGainsManager active => ia.instance;

        public void Setup(WarfareInitNexus nexus) {
            this.nexus = nexus;
            stageDesc = nexus.gmSetup.stageDesc;
        }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();

            // Both casts throw if the game mode or time module is of another type.
            gameMode = (WarfareGameMode)GameController.active.gameMode;
            timer = (CountdownTimeModule)GameController.active.timeModule;

            gainableZones 
                = nexus.zoneManager.playNodeZones
                .Where(z => !z.core.allegiance.BelongsTo(eSides.Blue))
                .ToList();

            // Only the gainable zones are subscribed. OnDisable unsubscribes all play zones, which
            // is harmless because removing a handler that was never added does nothing in C#.
            gainableZones.ForEach(n => n.ZoneCapturedEvent += ZoneCapturedHandler);
            
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        private void OnDisable() {
            nexus.zoneManager.playNodeZones.ForEach(n => n.ZoneCapturedEvent -= ZoneCapturedHandler);
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }

        private void ZoneCapturedHandler(CapturableZone zone, eSides prevSide, eSides curSide, bool isSilent) {
            if (isSilent) { return; }

            if (!gainableZones.Contains(zone)) {
                return;
            }

            // Only a White-to-Blue capture pays. A Red-to-Blue capture pays nothing and leaves the
            // zone in the list, so a later White-to-Blue capture can still pay.
            if (prevSide == eSides.White && curSide == eSides.Blue) {
                // A random value from the stage's extraTimePerNode range, rounded to whole
                // seconds.
                var time = Mathf.RoundToInt(stageDesc.extraTimePerNode.randomValue);
                timer.AddTime(time);

                gainableZones.Remove(zone as NodeZone);

                // The floating "+time" message is shown only when at least one second was added.
                if (time >= 1f) {
                    FloatingMessagesManager.active.AddMessage(zone.core.position + Vector3.up*50, "+"+TimerManager.TimeToString(time), Color.white, 8f, 1.33f);
                }
            }
        }

        private void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded) {
            // Without death data there is no killer to check, so no gain.
            if (uded == null) { return; }
            if (uded.loss.side == eSides.Red && uded.killingCmdr.side == eSides.Blue) {
                // The gain is UnitDPsToOPs × the platoon's price per unit. For example, 0.2 × 150
                // gives 30 per unit lost. The total is never reset here.
                var opKillGain = stageDesc.UnitDPsToOPs * uded.loss.platoon.parameters.pricePerUnit;
                totalOPKillGain += opKillGain;
            }
        }
    }
}
