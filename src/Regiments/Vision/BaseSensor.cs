/*
 * Base for per-side vision sensors. On enable a sensor registers with VisibilityManager and
 * follows its entity add and remove events. It keeps one VisibilityReport per tracked entity in a
 * dictionary keyed by instanceID and in a parallel list. UpdateVisibility lets the subclass fill
 * each report, pushes the result to the spottable for this sensor's side, and raises
 * VisReportUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public abstract class BaseSensor : MonoBehaviour, ISensor
    {
        public SensorParameters sensorParams;

        public EventList<Action<VisibilityReport>> VisReportUpdated;
        public EventList<Action<VisibleEntity>> VisEntAdded;
        public EventList<Action<VisibleEntity>> VisEntRemoved;
        public Dictionary<int, VisibilityReport> reports { get; protected set; }
        public List<VisibilityReport> reportList { get; protected set; }

        protected abstract eSides side { get; }

        protected abstract void UpdateReport(VisibilityReport report);

        protected virtual void Awake()
        {
            reports = new Dictionary<int, VisibilityReport>();
            reportList = new List<VisibilityReport>();

            // Events and collections are made in Awake, which Unity runs before OnEnable registers
            // with the manager.
            VisReportUpdated = new EventList<Action<VisibilityReport>>(10);
            VisEntAdded = new EventList<Action<VisibleEntity>>(10);
            VisEntRemoved = new EventList<Action<VisibleEntity>>(10);
        }

        protected virtual void OnEnable()
        {
            VisibilityManager.active.RegisterSensor(this);
            VisibilityManager.active.VisEntAdded += VisEntAddedHandler;
            VisibilityManager.active.VisEntRemoved += VisEntRemovedHandler;
        }

        protected virtual void OnDisable()
        {
            VisibilityManager.active.UnregisterSensor(this);
            VisibilityManager.active.VisEntAdded -= VisEntAddedHandler;
            VisibilityManager.active.VisEntRemoved -= VisEntRemovedHandler;
        }

        public virtual bool IsVisTypeViable(eTargetType type)
        {
            return
                type == eTargetType.Land ||
                type == eTargetType.Helo ||
                type == eTargetType.Aircraft ||
                type == eTargetType.Infantry;
        }

        public bool HasLOS(ISpottable spottable)
        {
            VisibilityReport report;
            // False when no report exists, which includes own-side entities and types
            // IsVisTypeViable rejects.
            return reports.TryGetValue(spottable.instanceID, out report)
                   && report.visibility != eVisibility.NoLOS;
        }

        public void Init()
        {
            // Replays entities already known to the manager; calling it again, or for an entity
            // already reported, throws from Dictionary.Add on the duplicate instanceID.
            VisibilityManager.active.visibleEntities.ForEach(ve => VisEntAddedHandler(ve));
        }

        public virtual void UpdateVisibility()
        {
            for (var i = 0; i < reportList.Count; i++)
            {
                var report = reportList[i];
                UpdateReport(report);
                // The spottable is told what this sensor's side sees, so visibility is recorded
                // per side.
                report.visEnt.spottable.SetVisibility(side, report.visibility);
                VisReportUpdated?.Invoke(report);
            }
        }

        protected void VisEntAddedHandler(VisibleEntity visEnt)
        {
            // Own-side entities are ignored, except MobilityObstacleArray, which is tracked
            // whatever its side.
            if (!(visEnt.spottable is MobilityObstacleArray) && side == visEnt.side)
                return;

            if (!IsVisTypeViable(visEnt.visType))
                return;

            var report = new VisibilityReport(visEnt);

            reports.Add(visEnt.spottable.instanceID, report);
            reportList.Add(report);
            VisEntAdded?.Invoke(visEnt);
        }

        protected void VisEntRemovedHandler(VisibleEntity visEnt)
        {
            if (!(visEnt.spottable is MobilityObstacleArray) && side == visEnt.side)
                return;

            if (!IsVisTypeViable(visEnt.visType))
                return;

            // The dictionary entry goes by instanceID, while the list entry is removed by matching
            // the same VisibleEntity reference.
            reports.Remove(visEnt.spottable.instanceID);
            reportList.RemoveAll(r => r.visEnt == visEnt);
            VisEntRemoved?.Invoke(visEnt);
        }
    }
}
