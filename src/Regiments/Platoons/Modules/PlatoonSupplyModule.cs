/*
 * A supply platoon holds supply points, capped at unitCount times supplyPointsPerUnit, and hands
 * them out through a refit zone it owns. After a one-second start wait, Update moves through
 * Mobile, Delay and Deployed. Once the platoon is stopped, has points and is not retreating, it
 * waits five seconds, then moves the zone to its position and activates it. The zone is hidden
 * again when the platoon moves, retreats, runs dry, or is a helicopter over unlandable ground.
 * Player platoons refill from a supply hub they stand in or from the global pool, and return
 * leftovers there on retreat or undeploy.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonSupplyModule : PlatoonBaseClass
    {
        public enum eState { Mobile = 0, Delay = 1, Deployed = 2 }
        public eState state { get; protected set; }

        /// <summary>
        /// The cap shrinks as units are lost; Update clamps remainingSupPoints to it each frame,
        /// discarding any surplus.
        /// </summary>
        public float maxSupPoints { get { return platoon.unitCount * platoon.parameters.supplyPointsPerUnit; } }
        const float moveDelay = 5f;
        public const float SupplyHubRestorePerSecond = 15f;

        RefitZone refitZone;
        MBTimer initWait;
        float extraMovementDelay;
        public float remainingSupPoints;

        public void Init(float supplyPoints)
        {
            state = eState.Mobile;
            remainingSupPoints = supplyPoints;
        }

        public void CleanInit()
        {
            state = eState.Mobile;
            remainingSupPoints = 0f;
            // Unlike Init, this starts empty and asks the global pool for a full load; non-player
            // platoons request nothing and stay at zero.
            GetGlobalSupplyPoints(maxSupPoints);
        }

        public void TryConsumeRefitPoints(PlatoonCore requestor, float requested, out float actualConsume)
        {
            // A player supply platoon only gives to non-player requestors while it is in attack
            // (special) mode; player requestors are always served.
            if (platoon.isPlayerPlatoon && platoon.mode.currentMode != ePltMode.Special && !requestor.isPlayerPlatoon)
            {
                actualConsume = 0f;
                return;
            }
            // Gives at most what is left: with 30 remaining, a request of 50 yields 30 and leaves
            // 0.
            actualConsume = Mathf.Clamp(requested, 0f, remainingSupPoints);
            remainingSupPoints = Mathf.Max(0f, remainingSupPoints - actualConsume);
        }

        void Start()
        {
            initWait = TimerManager.active.GetTimer(1f);
            var zonePrefab = MapZoneFactory.active.MakeRefitZone(commander.side, Vector3.zero, 150f);
            refitZone = zonePrefab.GetComponent<RefitZone>();
            refitZone.pltSupply = this;
            // The zone stays inactive at the origin until deployment moves it to the platoon.
            refitZone.core.SetActive(false);
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;
            if (pded.eolState == ePltEOLState.Retreated || pded.eolState == ePltEOLState.Undeployed)
            {
                if (plt.isPlayerPlatoon && NullChecks.isNotNull(GameQueries.activePlayer.supplyPoints))
                {
                    // Clamped so the pool never receives more than the platoon could hold; the
                    // zone is destroyed whatever the end-of-life state.
                    remainingSupPoints = Mathf.Clamp(remainingSupPoints, 0f, maxSupPoints);
                    GameQueries.activePlayer.supplyPoints.AddSPs(remainingSupPoints);
                }            
            }
            GameObject.Destroy(refitZone.gameObject);
        }

        void Update()
        {
            if (!initWait.isDone)
                return;
            extraMovementDelay = Mathf.Max(0f, extraMovementDelay - Time.deltaTime);
            // With 3 of 4 units the speed is 0.2 + 0.6 = 0.8, and at full strength it is 1.0. The
            // float cast avoids integer division.
            refitZone.refitSpeedModifier = 0.20f + Mathf.Lerp(0f, 0.80f, (float)platoon.unitCount / platoon.maxUnitCount);
            remainingSupPoints = Mathf.Clamp(remainingSupPoints, 0f, maxSupPoints);
            ConsiderResupply();
            switch(state)
            {
                case eState.Mobile:
                    // Reset on every Mobile frame, so the five-second wait counts from the frame
                    // the platoon stops.
                    extraMovementDelay = moveDelay;
                    if (IsDeployed)
                        state = eState.Delay;
                    break;
                case eState.Delay:
                    if(IsDeployed && extraMovementDelay <= 0f)
                    {
                        state = eState.Deployed;
                        refitZone.core.MoveTo(positionXZ);
                        refitZone.core.SetActive(true);
                        return;
                    }
                    // Delay falls back to Mobile if the platoon stops qualifying before the wait
                    // ends.
                    if(IsMobile)
                        state = eState.Mobile;
                    break;
                case eState.Deployed:
                    if (IsMobile)
                    {
                        state = eState.Mobile;
                        refitZone.core.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }

        bool IsDeployed
        {
            get
            {
                // IsDeployed and IsMobile are not opposites: a platoon standing in a refit zone is
                // neither, so it keeps its current state.
                return !status.nonRotMoveStatus.isActive && !platoon.refit.isInRefitZone && remainingSupPoints > 0f && !(mode.currentMode == ePltMode.Retreat);
            }
        }

        bool IsMobile
        {
            get
            {
                return status.nonRotMoveStatus.isActive || remainingSupPoints <= 0f || mode.currentMode == ePltMode.Retreat || !IsCorrectTerrain;
            }
        }

        bool IsCorrectTerrain
        {
            get
            {
                // Ground units always qualify; helicopters only over landable terrain.
                return !parameters.isHelicopter || mobility.isOverLandableTerrain;
            }
        }

        bool ConsiderResupply()
        {
            if(status.movementStatus.isActive)
                return false;
            if (remainingSupPoints >= maxSupPoints)
                return false;
            SupplyHubZone supplyHub = ZoneManager.active.supplyZones.FindContainingZone(platoon);
            if (supplyHub == null)
                return false;
            // Asks for 15 points per second scaled by frame time; GetGlobalSupplyPoints clamps
            // this to the room left.
            float requested = SupplyHubRestorePerSecond * Time.deltaTime;
            GetGlobalSupplyPoints(requested, supplyHub);
            return true;
        }

        public void GetGlobalSupplyPoints(float requestedPoints, SupplyHubZone supHub = null)
        {
            if (!platoon.isPlayerPlatoon)
                return;
            float consumed = 0f;
            float maxConsume = (maxSupPoints - remainingSupPoints);
            // Clamped to the room left: a cap of 100 with 80 held allows at most 20. Without a
            // global pool the request is granted in full.
            requestedPoints = Mathf.Clamp(requestedPoints, 0, maxConsume);
            if(supHub != null)
            {
                supHub.TryConsumeSupplyPoints(requestedPoints, out consumed);
            }
            else
            {
                if (NullChecks.isNotNull(GameQueries.activePlayer.supplyPoints))
                    GameQueries.activePlayer.supplyPoints.TryConsumeSupplyPoints(requestedPoints, out consumed);
                else
                    consumed = requestedPoints;
            }
            remainingSupPoints += consumed;
        }
    }
}
