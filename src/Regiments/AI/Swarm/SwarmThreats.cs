/*
 * Builds and maintains a swarm's threat picture: one rated report per enemy platoon and per enemy
 * air unit. Start seeds both lists from units already present, then keeps them current through
 * global spawn and removal events, filtering out the swarm's own side. A coroutine recomputes
 * every ground report's ratings every two seconds. When the swarm dissolves, all four event
 * subscriptions and the coroutine are released.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Platoons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmAirThreatReport
    {
        public float Rating { get; protected set; }
        public AirUnitCore threatAir { get; protected set; }
        public SwarmAI emittingSwarm { get; protected set; }

        public bool isValid => NullChecks.IsNotNull(threatAir);

        public SwarmAirThreatReport(SwarmAI emittingSwarm, AirUnitCore threatAir)
        {
            this.threatAir = threatAir;
            this.emittingSwarm = emittingSwarm;
            UpdateRatings();
        }

        /// <summary>
        /// Rating falls linearly from 1 next to the swarm to 0.5 at 5000 XZ units or beyond, and is
        /// quartered while the aircraft is evacuating: at 2500 units an evacuating aircraft rates
        /// 0.75 × 0.25 = 0.1875.
        /// </summary>
        public void UpdateRatings()
        {
            float evacMod = threatAir.isEvacing ? 0.25f : 1f;
            float distMod = Mathf.Lerp(1f, 0.5f, emittingSwarm.centerOfMass.XZDistTo(threatAir.position) / 5000f);
            Rating = distMod * evacMod;
        }
    }

    public class SwarmThreatReport
    {
        public float Rating { get; protected set; }
        public float ReadinessRating { get; protected set; }
        public float DangerRating { get; protected set; }
        public float AwarenessRating { get; protected set; }

        public bool IsAware { get; protected set; }

        public PlatoonCore threatPlatoon { get; protected set; }
        public SwarmAI emittingSwarm { get; protected set; }

        public bool isValid => NullChecks.IsNotNull(threatPlatoon);

        public bool IsActiveArty { get; protected set; }

        /// <summary>
        /// Ratings are computed at once, so a new report is usable before the next update tick.
        /// </summary>
        public SwarmThreatReport(SwarmAI emittingSwarm, PlatoonCore threatPlatoon)
        {
            this.threatPlatoon = threatPlatoon;
            this.emittingSwarm = emittingSwarm;
            UpdateRatings();
        }

        public void UpdateRatings()
        {
            ReadinessRating = GetReadinessRating();
            DangerRating = GetDangerRating();
            AwarenessRating = GetAwareness();
            IsAware = AwarenessRating > 0;
            // Product of unit count, danger weight and awareness; three armoured units that are
            // spotted rate 3 × 2 × 1 = 6, while any platoon that is neither spotted nor attacking
            // rates 0.
            Rating = ReadinessRating * DangerRating * AwarenessRating;

            // Flags artillery-type platoons whose attacking status is currently active.
            IsActiveArty = threatPlatoon.parameters.isArtillery && threatPlatoon.status.attackingStatus.isActive;
        }

        protected virtual float GetReadinessRating()
        {
            return threatPlatoon.unitCount;
        }

        protected virtual float GetDangerRating()
        {
            // A retreating platoon carries no danger and therefore a zero overall rating.
            if (threatPlatoon.isRetreating) return 0f;
            var diType = threatPlatoon.displayType;
            var danger = 1f;
            // Weights: AtkHelo 3; Armored and EngArmor 2; Mechanized, ReconHelo and Engineer 1.5;
            // Artillery, MLRS and Mortar 0.8; anything else 1.
            switch (diType)
            {
                case eDisplayType.Armored:
                case eDisplayType.EngArmor:
                    danger = 2f;
                    break;

                case eDisplayType.AtkHelo:
                    danger = 3f;
                    break;

                case eDisplayType.Mechanized:
                case eDisplayType.ReconHelo:
                case eDisplayType.Engineer:
                    danger = 1.5f;
                    break;

                case eDisplayType.Artillery:
                case eDisplayType.MLRS:
                case eDisplayType.Mortar:
                    danger = 0.8f;
                    break;
                default:
                    break;
            }
            return danger;
        }

        protected virtual float GetAwareness()
        {
            // Awareness is 1 if the platoon is spotted or attacking, else 0.
            if (!threatPlatoon.status.spottedStatus.isActive && !threatPlatoon.status.attackingStatus.isActive)
                return 0;
            return 1f;
        }
    }

    /// <summary>
    /// The knowledge that the swarm has on the threats in the area
    /// </summary>
    public class SwarmThreats : SwarmBase
    {
        public List<SwarmThreatReport> reports;
        public List<SwarmAirThreatReport> airReports;

        void Awake()
        {
            // Lists are created in Awake so they exist before Start seeds them.
            reports = new List<SwarmThreatReport>(capacity: 100);
            airReports = new List<SwarmAirThreatReport>(10);
        }

        void Start()
        {
            // Needs swarm.skitter to be set by Start, since its commander and side select the
            // enemies.
            var enemyPlatoons = GameQueries.GetEnemyPlatoonsFor(swarm.skitter.commander);

            foreach (var platoon in enemyPlatoons)
            {
                var report = new SwarmThreatReport(swarm, platoon);
                reports.Add(report);
            }

            PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;

            var enemyAir = GameQueries.airUnits.Where(a => a.side != swarm.skitter.side);
            foreach (var air in enemyAir)
            {
                var report = new SwarmAirThreatReport(swarm, air);
                airReports.Add(report);
            }

            AirUnitEvents.AirUnitSpawned += AirUnitSpawnedHandler;
            AirUnitEvents.AirUnitRemoved += AirUnitRemovedHandler;

            swarm.DissolveEvent += OnSwarmDissolve;
            StartCoroutine(ThreatUpdate());
        }

        private void OnSwarmDissolve(SwarmAI emitter)
        {
            // The events are static, so without unsubscribing they would keep calling these
            // handlers after the swarm object is destroyed.
            swarm.DissolveEvent -= OnSwarmDissolve;
            PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
            AirUnitEvents.AirUnitSpawned -= AirUnitSpawnedHandler;
            AirUnitEvents.AirUnitRemoved -= AirUnitRemovedHandler;
            // StopAllCoroutines ends ThreatUpdate, which otherwise loops forever.
            StopAllCoroutines();
        }

        private void OnDrawGizmos()
        {
        }

        private void PlatoonSpawnedHandler(PlatoonCore plt)
        {
            // Own-side spawns are ignored; a platoon of any other side gets a report immediately,
            // with ratings computed in the constructor.
            if (plt.side == swarm.skitter.side) return;

            var report = new SwarmThreatReport(swarm, plt);
            reports.Add(report);
        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            if (plt.side == swarm.skitter.side) return;

            // Removes only the first report for this platoon.
            for (int i = 0; i < reports.Count; i++)
            {
                if (reports[i].threatPlatoon == plt)
                {
                    reports.RemoveAt(i);
                    return;
                }
            }
        }

        private void AirUnitSpawnedHandler(AirUnitCore air)
        {
            // Air units are filtered the same way; unlike ground reports, their ratings are
            // computed here and are not refreshed by ThreatUpdate.
            if (air.side == swarm.skitter.side) return;

            var report = new SwarmAirThreatReport(swarm, air);
            airReports.Add(report);
        }

        private void AirUnitRemovedHandler(AirUnitCore air, AirUnitDeathEventData aded)
        {
            if (air.side == swarm.skitter.side) return;

            for (int i = 0; i < airReports.Count; i++)
            {
                if (airReports[i].threatAir == air)
                {
                    airReports.RemoveAt(i);
                    return;
                }
            }
        }

        private IEnumerator ThreatUpdate()
        {
            // One WaitForSeconds instance is reused for every two-second wait.
            var wfs = new WaitForSeconds(2f);
            while (true)
            {
                for (int i = 0; i < reports.Count; i++)
                {
                    reports[i].UpdateRatings();
                }
                yield return wfs;
            }
        }
    }
}
