/*
 * Sets up a platoon's sensing at spawn. Platoons with sensor parameters get a PlatoonSensor and a
 * PlatoonIdentificator, and artillery gets an IndirectSensor. Every platoon registers a
 * VisibleEntity, which is unregistered when that platoon is removed. Update sends an enemy-contact
 * voice report at most once every 30 s, only when a non-retreating enemy platoon is visible.
 * HasLOS asks each sensor the platoon has.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Vision;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonVision : PlatoonBaseClass
    {
        public PlatoonSensor platoonSensor { get; protected set; }
        public IndirectSensor indirectSensor { get; protected set; }
        PlatoonIdentificator identificator;
        VisibleEntity visEnt;

        public bool hasBasicSensor;
        public bool hasIndirectSensor;

        /// <summary>
        /// Grows every frame and is reset only when a report is sent. Once past 30 s it is checked
        /// every frame until a contact is found.
        /// </summary>
        float timeSinceNoReports = 0;

        public void OnCustomSpawnInit()
        {
            if (parameters.sensorParams != null)
            {
                hasBasicSensor = true;

                // Platoon and parameters are assigned, and the identificator is set up, before
                // Init is called on the sensor.
                platoonSensor = gameObject.AddComponent<PlatoonSensor>();
                platoonSensor.platoon = platoon;
                platoonSensor.sensorParams = parameters.sensorParams;
                identificator = gameObject.AddComponent<PlatoonIdentificator>();
                identificator.Setup(platoon, platoonSensor);
                platoonSensor.Init();
            }

            if(parameters.isArtillery)
            {
                hasIndirectSensor = true;

                indirectSensor = gameObject.AddComponent<IndirectSensor>();
                indirectSensor.platoon = platoon;
                indirectSensor.Init();
            }

            visEnt = new VisibleEntity(platoon, platoon.targetType, platoon.side);
            VisibilityManager.active.Register(visEnt);
        }

        private void Update()
        {
            if (!hasBasicSensor) return;

            timeSinceNoReports += Time.deltaTime;

            if(timeSinceNoReports > 30)
            {
                for (int i = 0; i < platoonSensor.reportList.Count; i++)
                {
                    VisibilityReport report = platoonSensor.reportList[i];

                    // Reports about anything that is not a PlatoonCore give null here and are
                    // skipped.
                    var target = report.visEnt.spottable as PlatoonCore;

                    if (report.visibility != eVisibility.NoLOS && target != null)
                    {
                        if (!target.isRetreating)
                        {
                            // Stops at the first qualifying report, so there is one voice report
                            // per check however many enemies are seen.
                            timeSinceNoReports = 0;
                            VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.EnemyContact, platoon.commander, platoon.voiceNationality);
                            break;
                        }
                    }
                }
            }
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            // The base handler runs for every removal event; only a removal that applies to this
            // platoon unregisters the visible entity.
            if (!IsEventApplicable(plt)) return;

            VisibilityManager.active.Unregister(visEnt);
        }

        public bool HasLOS(PlatoonCore target)
        {
            if (hasBasicSensor && platoonSensor.HasLOS(target)) return true;

            if (hasIndirectSensor && indirectSensor.HasLOS(target)) return true;

            return false;
        }

        /// <summary>
        /// Unlike the overload above, the indirect sensor counts only when the projectile itself is
        /// indirect.
        /// </summary>
        public bool HasLOS(PlatoonCore target, ProjectileCore proj)
        {
            if (hasBasicSensor && platoonSensor.HasLOS(target)) return true;

            if (hasIndirectSensor && proj.values.isIndirect && indirectSensor.HasLOS(target)) return true;

            return false;
        }
    }
}
