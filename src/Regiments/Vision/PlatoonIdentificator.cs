/*
 * Keeps an identification record for each entity the platoon's sensor currently sees, driven by
 * the sensor's add and remove events, and registers itself with VisibilityManager. UpdateIdent
 * advances each record at a speed built from sensor parameters, a global modifier, target distance
 * and night lighting. It then pushes the record's state to the target as its identification level.
 * Setup must run before the component is disabled, since OnDisable unsubscribes and releases
 * records through fields Setup assigns.
 */
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public class PlatoonIdentificator : MonoBehaviour
    {
        PlatoonSensor sensor;
        PlatoonCore plt;

        List<PltIDRecord> records;

        public void Setup(PlatoonCore plt, PlatoonSensor sensor)
        {
            records = new List<PltIDRecord>();
            this.sensor = sensor;
            this.plt = plt;

            sensor.VisEntAdded += VisEntAddedHandler;
            sensor.VisEntRemoved += VisEntRemovedHandler;

            VisibilityManager.active.RegisterIdentificator(this);
        }

        private void OnDisable()
        {
            sensor.VisEntAdded -= VisEntAddedHandler;
            sensor.VisEntRemoved -= VisEntRemovedHandler;

            VisibilityManager.active.UnregisterIdentificator(this);

            for (int i = 0; i < records.Count; i++)
            {
                records[i].OnRemove();
            }
        }

        /// <summary>
        /// Helicopters start one stage further, at type identification; everything else starts at
        /// seen. If the sensor has no report for the target, report stays at its default.
        /// </summary>
        void VisEntAddedHandler(VisibleEntity visEnt)
        {
            eIDRecordState startingState = (visEnt.spottable is PlatoonCore plt && plt.parameters.isHelicopter)
                                                                ? eIDRecordState.TypeID : eIDRecordState.SeenID;

            sensor.reports.TryGetValue(visEnt.spottable.instanceID, out VisibilityReport report);
            var idRecord = new PltIDRecord(report, startingState);

            records.Add(idRecord);
        }

        /// <summary>
        /// At most one record is removed per event, and OnRemove is called before it leaves the
        /// list.
        /// </summary>
        void VisEntRemovedHandler(VisibleEntity visEnt)
        {
            // Falls back to the first record whose target is gone, so stale entries do not pile up.
            int index = records.FindIndex(r => r.spottable == visEnt.spottable);
            if (index == -1)
            {
                index = records.FindIndex(r => r.spottable.isNull());
            }

            if (index == -1)
            {
                return;
            }

            PltIDRecord record = records[index];

            record.OnRemove();

            records.RemoveAt(index);
        }

        public void UpdateIdent()
        {
            for (int i = 0; i < records.Count; i++)
            {
                PltIDRecord record = records[i];

                Vector3 pos = records[i].spottable.GetPosition();

                float targetDistance = plt.DistanceTo(pos);

                // Speed scaling: within GuaranteedVision ×20. Otherwise Lerp runs from ×6 at
                // distance 0 down to ×1 at 500 and beyond. Example: 250 gives ×3.5. An unlit
                // target at night halves the result.
                float identSpeed = sensor.sensorParams.idSpeedMult * GLOBALOVERRIDES.ID_SPEED_MOD;
                if (targetDistance <= VisionConsts.GuaranteedVision)
                {
                    identSpeed *= 20f;
                }
                else
                {
                    identSpeed *= Mathf.Lerp(6f, 1f, targetDistance / 500f);
                }

                if (GameQueries.isNight && !IlluminationManager.active.isPointIlluminated(pos))
                {
                    identSpeed /= 2f;
                }

                record.UpdateVisibility(identSpeed);

                // Written on every update, so any state other than full or type identification
                // sets the target back to none.
                if (record.idState == eIDRecordState.FullID)
                {
                    record.spottable.SetIdentification(eIdentification.Full);
                }
                else if (record.idState == eIDRecordState.TypeID)
                {
                    record.spottable.SetIdentification(eIdentification.Type);
                }
                else
                {
                    record.spottable.SetIdentification(eIdentification.None);
                }
            }
        }
    }
}
