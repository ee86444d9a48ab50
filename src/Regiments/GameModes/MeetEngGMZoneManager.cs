/*
 * Sets up the zones for a meeting engagement. It checks the point array, builds each side's spawn
 * zones and a hexagonal cluster of objective zones, and makes one map label per candidate
 * objective point. It then moves the whole cluster to a randomly chosen point. Setup must run
 * before the scene post-setup hook, because that hook starts the timers Setup creates. Each timer
 * fires once at a fraction of the time limit, is removed, and moves the zones again. Every move
 * resets the objectives to White ownership, shows every label except the chosen point's, and
 * raises ZonesMoved.
 */
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GUI.PlayerGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngGMZoneManager : GameModeZoneManagerBase
    {
        public MeetEngParameters parameters;

        /// <summary>
        /// Filled in CreateZones. When swappedSpawns is true, blue's zones are built from the red
        /// spawn point set, and redSpawns from the blue set.
        /// </summary>
        public List<SpawnZone> blueSpawns { get; protected set; }

        public List<SpawnZone> redSpawns { get; protected set; }

        public event Action ZonesMoved;

        public List<ObjectiveZone> objectives { get; protected set; }

        /// <summary>
        /// Set once in CreateZones, true with roughly a one-in-three chance (Random.value &gt;
        /// 0.66).
        /// </summary>
        public bool swappedSpawns { get; protected set; }

        /// <summary>
        /// Holds one timer per entry of parameters.zoneMoveTimes, or none when zoneSwitchMult is
        /// zero. A timer is taken out of this list when it fires.
        /// </summary>
        public List<MBTimer> timers { get; protected set; }

        /// <summary>
        /// Pairs a candidate objective point with the label that marks it on the map. wasUsed is
        /// set whenever MoveZones picks the point.
        /// </summary>
        public class PointRecord
        {
            public GPMapPoint point;
            public PotentialZoneLabel label;
            public bool wasUsed;

            public PointRecord(GPMapPoint point, PotentialZoneLabel label)
            {
                this.point = point ?? throw new ArgumentNullException(nameof(point));
                this.label = label ?? throw new ArgumentNullException(nameof(label));
                this.wasUsed = false;
            }
        }

        private MeetEngPA mpa;
        private List<PointRecord> pointRecords;

        /// <summary>
        /// Throws before building anything if there are fewer than two active objective points, or
        /// no active spawn point for either side. Zones must exist before ZoneReachCalcManager.Init
        /// receives their cores. Each timer lasts timeLimitInSeconds * fraction * zoneSwitchMult,
        /// so a 1200 s limit with fraction 0.5 and multiplier 1 gives 600 s. Timers are stopped
        /// here and only started in OnScenePostSetUp.
        /// </summary>
        public void Setup(MeetEngParameters parameters, MeetEngGameModeSetup gmSetup, MeetEngPA pointArray)
        {
            this.parameters = parameters;
            this.mpa = pointArray;

            if (mpa.objectives.points.Where(p => p.isActiveAndEnabled).Count() < 2)
            {
                throw new Exception("Too few points");
            }

            if (mpa.blueSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
            {
                throw new Exception("Too few points");
            }

            if (mpa.redSpawns.points.Where(p => p.isActiveAndEnabled).Count() < 1)
            {
                throw new Exception("Too few points");
            }

            DisableExistingZones();
            CreateZones();

            ZoneReachCalcManager.active.Init(objectives.Select(o => o.core).ToList());

            timers = new List<MBTimer>();
            if (gmSetup.zoneSwitchMult != 0)
            {
                foreach (var f in parameters.zoneMoveTimes)
                {
                    var timer = TimerManager.active.GetPersistentTimer(gmSetup.timeLimitInSeconds * f * gmSetup.zoneSwitchMult, "meetgmz");
                    timer.TimerElapsed_Tgtd += TimerElapsedHandler;
                    timer.Stop();
                    timers.Add(timer);
                }
            }
            else
            {
                // With switching off the cluster stays where CreateZones put it, so every
                // candidate label is hidden, including those MoveZones had just shown.
                pointRecords.ForEach(r => r.label.Hide());
            }
        }

        /// <summary>
        /// -1 means no point has been picked yet. Otherwise it is the index of the last picked
        /// record, which the next pick tries to avoid.
        /// </summary>
        private int prevPointID = -1;

        private void Update()
        {
            // Debug shortcut: pressing K removes all remaining timers from TimerManager and moves
            // the zones at once.
            if (!GLOBALOVERRIDES.AreDebugActionsAllowed)
            {
                return;
            }

            if (Input.GetKeyUp(KeyCode.K))
            {
                timers.ForEach(t => TimerManager.active.RemovePersistentTimer(t));
                MoveZones();
            }
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            timers.ForEach(t => t.Start());
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();

            // Removes the persistent timers on unload so none of them fires after the scene is
            // gone.
            timers.ForEach(t => TimerManager.active.RemovePersistentTimer(t));
        }

        private void CreateZones()
        {
            this.swappedSpawns = UnityEngine.Random.value > 0.66f;

            blueSpawns = MakeCompositeStartZones(eSides.Blue, swappedSpawns ? mpa.redSpawns.points : mpa.blueSpawns.points);
            redSpawns = MakeCompositeStartZones(eSides.Red, swappedSpawns ? mpa.blueSpawns.points : mpa.redSpawns.points);

            objectives = new List<ObjectiveZone>();
            // The pattern at the origin with radius 1 only creates the zones; the MoveZones call
            // at the end places them at a real point. The pattern's length sets how many objective
            // zones exist, and objZoneLocIDs_NPA is indexed in step with it.
            var locs = Construct.MakeHexagonalPattern(Vector3.zero, 1);
            for (int i = 0; i < locs.Count; i++)
            {
                var hint = objZoneLocIDs_NPA[i];
                var zone = MapZoneFactory.active.MakeObjectiveZone(hint, locs[i], 125, parameters.capTime);
                objectives.Add(zone);
            }

            pointRecords = new List<PointRecord>();
            // Only active, enabled objective points become candidates, the same filter the count
            // check in Setup uses.
            var points = mpa.objectives.points.Where(p => p.isActiveAndEnabled).ToList();
            foreach (var p in points)
            {
                var lb = MapZoneFactory.active.MakePotentialZoneLabel(p.worldPos, p.radius);
                pointRecords.Add(new PointRecord(p, lb));
            }

            MoveZones();
        }

        private void TimerElapsedHandler(MBTimer timer)
        {
            // Timers are one-shot here: each is dropped from the list and from TimerManager before
            // the zones move.
            timers.Remove(timer);
            TimerManager.active.RemovePersistentTimer(timer);

            MoveZones();
        }

        private void MoveZones()
        {
            int id = SelectNextPointID();
            pointRecords[id].wasUsed = true;
            var p = pointRecords[id].point;
            // Shows all labels, then hides the chosen one, so the only hidden label is the one
            // where the cluster now sits.
            pointRecords.ForEach(r => r.label.Show());
            pointRecords[id].label.Hide();
            MoveZonesTo(p.worldPos, p.radius);

            this.ZonesMoved?.Invoke();
        }

        /// <summary>
        /// Picks a random record index. If it matches the previous pick, it rerolls up to 15 times.
        /// With two candidates, a repeat therefore survives only with chance (1/2)^16.
        /// </summary>
        private int SelectNextPointID()
        {
            if (pointRecords.Count(r => r.wasUsed) == 0)
            {
                pointRecords.ForEach(r => r.wasUsed = false);
            }

            int pointID = UnityEngine.Random.Range(0, pointRecords.Count);
            if (prevPointID != -1 && prevPointID == pointID)
            {
                for (int i = 0; i < 15; i++)
                {
                    pointID = UnityEngine.Random.Range(0, pointRecords.Count);
                    if (pointID != prevPointID)
                    {
                        break;
                    }
                }
            }
            prevPointID = pointID;

            return pointID;
        }

        /// <summary>
        /// Builds the hexagonal pattern around pos, scaled by radius, and indexes objectives by it.
        /// The pattern must yield as many spots as in CreateZones. Each zone is forced to White
        /// ownership before moving, so captures do not carry over to the new site.
        /// </summary>
        private void MoveZonesTo(Vector3 pos, float radius)
        {
            var locs = Construct.MakeHexagonalPattern(pos, radius);
            for (int i = 0; i < locs.Count; i++)
            {
                objectives[i].ForceSetOwnership(eSides.White);
                objectives[i].core.MoveTo(locs[i]);
            }
        }
    }
}
