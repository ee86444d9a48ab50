/*
 * Drains victory points from objective zones the defender has lost, and switches a zone off once
 * its points run out. Setup stores the nexus and builds a record per objective zone, holding the
 * starting VP and the zone's label. It then starts a coroutine that updates every record each
 * frame. currentVPs totals the points still held, rounding each zone up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class StatDefZoneMonitor : SceneBehaviour {
        private static SceneSingletonAccessor<StatDefZoneMonitor> ia = new SceneSingletonAccessor<StatDefZoneMonitor>(false);
        public static StatDefZoneMonitor active => ia.instance;
        private StatDefInitNexus nexus;
        private List<ZoneRecord> zoneRecords;
        private const float recapGracePeriod = 30f;
        public int currentVPs => zoneRecords.Sum(z => Mathf.CeilToInt(z.VPLeft));
        private class ZoneRecord {
            public bool isDisabled;
            public ObjectiveZone zone;
            public VPZoneLabel vpLabel;
            public float VPLeft;
            public float gracePeriod;

            /// <summary>
            /// Throws if the zone or its label is null; the label starts at the given value.
            /// </summary>
            public ZoneRecord(ObjectiveZone zone, VPZoneLabel vpLabel, int vPLeft) {
                this.zone = zone ?? throw new ArgumentNullException(nameof(zone));
                this.vpLabel = vpLabel ?? throw new ArgumentNullException(nameof(vpLabel));
                VPLeft = vPLeft;
                gracePeriod = recapGracePeriod;
                isDisabled = false;
                vpLabel.SetValue(vPLeft);
            }
        }

        public void Setup(StatDefInitNexus nexus) {
            this.nexus = nexus;
            zoneRecords = new List<ZoneRecord>();
            nexus.zoneManager.objZones.ForEach(z => zoneRecords.Add(MakeRecord(z)));
            StartCoroutine(ZoneUpdate());
        }

        /// <summary>
        /// Fewer zones give more points each. Eight zones give 125, six give 125 + 2 * 25 = 175,
        /// and ten give 125 - 2 * 25 = 75.
        /// </summary>
        public int GetVPPerZone() {
            var zones = nexus.zoneManager.objZones.Count;
            var add = 8 - zones;
            return 125 + (add * 25);
        }

        private ZoneRecord MakeRecord(ObjectiveZone zone) {
            var vpLabel = zone.GetComponentInChildren<VPZoneLabel>();
            return new ZoneRecord(zone, vpLabel, GetVPPerZone());
        }

        protected override void SceneUpdate() {
            base.SceneUpdate();
        }

        private IEnumerator ZoneUpdate() {
            // Waits two seconds of scaled time before the first update.
            yield return new WaitForSeconds(2f);
            while (true) {
                for (int i = 0; i < zoneRecords.Count; i++) {
                    ZoneRecord zoneRecord = zoneRecords[i];
                    // A zone held by the defender or dominated by Blue resets its timer to 30
                    // seconds. Otherwise the timer counts down, and only once it reaches zero do
                    // points drain at 0.65 per second. At that rate 125 VP take about 192 seconds
                    // to empty.
                    if (zoneRecord.zone.core.allegiance.BelongsTo(nexus.gmSetup.defender) || zoneRecord.zone.dominantSide == eSides.Blue) {
                        zoneRecord.gracePeriod = recapGracePeriod;
                    } else {
                        zoneRecord.gracePeriod = Mathf.Max(0f, zoneRecord.gracePeriod - Time.deltaTime);
                        if (zoneRecord.gracePeriod <= 0f) {
                            zoneRecord.VPLeft = Mathf.Max(0f, zoneRecord.VPLeft - (Time.deltaTime * .65f));
                        }
                    }
                    // The exact zero test holds because the drain is clamped with Mathf.Max, and
                    // isDisabled keeps the deactivation to one call.
                    if (zoneRecord.VPLeft == 0f && !zoneRecord.isDisabled) {
                        zoneRecord.isDisabled = true;
                        zoneRecord.zone.core.SetActive(false);
                    }
                    // The label shows the value rounded up, matching currentVPs.
                    zoneRecord.vpLabel.SetValue(Mathf.CeilToInt(zoneRecord.VPLeft));
                }

                yield return null;
            }
        }
    }
}
