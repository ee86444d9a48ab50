/*
 * Direct-combat behaviour for a roach: each reconsider pass keeps or replaces the nearest relevant
 * threat and chooses between firing on it and maneuvering to a formation slot before assaulting.
 * Mode None means no choice is active and forces a fresh threat and mode pick on the next pass.
 * Bigger swarms favour maneuvering, while cover, trenches, anti-air roles, static weapons and a
 * high price favour firing.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.UserActions.Move;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    public class RoachCombatLoop : RoachCombatLoopBase, IRoachLoop
    {
        /// <summary>
        /// Per-roach bias added to the maneuver roll, fixed at construction between 0 and 0.15.
        /// </summary>
        protected float randomManeverPref;
        /// <summary>
        /// Set once the platoon is close enough and the assault has been ordered, so each maneuver
        /// issues its assault once.
        /// </summary>
        protected bool maneuverPointReached;

        protected AttackCommand atkCmd;
        protected PlatoonMobility mobility;

        public virtual string debugName => "Combat";

        public enum eCombatMode
        {
            None,
            Fire,
            Maneuver
        }

        public eCombatMode currentMode { get; protected set; }

        public RoachCombatLoop(RoachAI roach)
        {
            this.roach = roach;
            this.state = eState.Idle;
            this.mobility = roach.platoon.mobility;
            // Created here because the base class subscribes to this timer in OnStart.
            reconsiderTimer = TimerManager.active.GetPersistentTimer(5, "AI combat loop");
            randomManeverPref = UnityEngine.Random.Range(0.0f, 0.15f);
        }

        public override void OnCompletion()
        {
            base.OnCompletion();
            // Speed changed for maneuvering must not outlive the loop.
            roach.platoon.movement.AISpeedMod.value = 1f;
            currentMode = eCombatMode.None;
        }


        protected override void ReconsiderActions()
        {
            // The threat and mode are re-chosen only when the threat is gone, the threat is no
            // longer relevant, or no mode is active; otherwise the running mode continues.
            if (currentThreat == null || !IsThreatRelevant(currentThreat) || currentMode == eCombatMode.None)
            {
                currentThreat = GetRelevantThreat();
                ReconsiderMode();
            }

            switch (currentMode)
            {
                case eCombatMode.Fire:
                {
                    DoFireMode();
                    break;
                }
                case eCombatMode.Maneuver:
                {
                    DoManeuverMode();
                    break;
                }
            }
        }


        protected virtual void OnFireModeStart()
        {
            this.atkCmd = (AttackCommand) new AttackOrder(platoon, currentThreat.threatPlatoon).Issue()[0];
        }

        protected virtual void OnManeuverModeStart()
        {
            this.maneuverPos = GetManeuverPos(currentThreat);
            MoveCommandParameters mparams = new MoveCommandParameters();
            // Maneuvering platoons move at 35 to 60 percent of normal speed until the mode is
            // re-chosen or the loop completes.
            roach.platoon.movement.AISpeedMod.value = GetAISpeedMod();

            // Mechanized infantry, engineer armor and anti-tank platoons follow terrain; others drive
            // directly.
            if (platoon.displayType == eDisplayType.Mechanized || platoon.displayType == eDisplayType.EngArmor ||
                platoon.displayType == eDisplayType.AntiTank)
            {
                mparams.pfMode = ePathfindingMode.TerrainAware;
            }
            else
            {
                mparams.pfMode = ePathfindingMode.Direct;
            }

            MoveOrder moveord = new MoveOrder();
            moveord.Init(platoon, maneuverPos, false, mparams);
            // The move command is not kept; progress is judged by distance in DoManeuverMode.
            moveord.Issue();
            maneuverPointReached = false;
        }

        protected virtual float GetAISpeedMod()
        {
            return UnityEngine.Random.Range(0.35f, 0.6f);
        }

        protected virtual void DoFireMode()
        {
            if (atkCmd == null || atkCmd.IsExecuted())
            {
                currentMode = eCombatMode.None;
            }
        }

        protected virtual void DoManeuverMode()
        {
            // The assault starts within 100 units of the maneuver point, within 150 of the threat,
            // or within 300 when a hit from this side would not land on the threat's front; both
            // threat distances are scaled by RANGE_MOD.
            bool closeToMovePos = platoon.DistanceTo(maneuverPos) <= 100;

            if (NullChecks.isNotNull(currentThreat) && NullChecks.isNotNull(currentThreat.threatPlatoon))
            {
                float distToThreat = platoon.DistanceTo(currentThreat.threatPlatoon.position);
                if (Projectiles.ProjectileQueries.DetermineHitDirection(currentThreat.threatPlatoon,
                        (currentThreat.threatPlatoon.position - platoon.position).HorizontalLookAt()) != eHitDirection.Frontal &&
                    distToThreat <= 300 * GLOBALOVERRIDES.RANGE_MOD)
                {
                    closeToMovePos = true;
                }

                if (distToThreat <= 150 * GLOBALOVERRIDES.RANGE_MOD)
                    closeToMovePos = true;
            }

            if (closeToMovePos && !maneuverPointReached)
            {
                maneuverPointReached = true;
                // Prepared-trench targets are assaulted with a speed factor of 1.2 to 1.6, others
                // with 1 to 1.3.
                float speedMod = currentThreat.threatPlatoon.trench.state == eTrenchState.Prepared ? UnityEngine.Random.Range(1.2f, 1.6f) :
                    UnityEngine.Random.Range(1f, 1.3f);
                atkCmd = (AssaultCommand) new AssaultOrder(platoon, currentThreat.threatPlatoon, speedMod).Issue()[0];
            }
            else if (maneuverPointReached && (atkCmd == null || atkCmd.IsExecuted()))
            {
                // Once the assault has finished, mode None makes the next reconsider pick a threat
                // and mode again.
                currentMode = eCombatMode.None;
            }
        }

        protected virtual void ReconsiderMode()
        {
            roach.platoon.movement.AISpeedMod.value = 1f;
            if (currentThreat == null)
            {
                currentMode = eCombatMode.None;
                return;
            }

            float maneuverRollMod = GetManeuverRollMod();
            // The swarm term runs from 0 with no roaches to 0.6 at six or more. With this class's
            // roll mod never positive, five roaches reach at most 0.5 + 0.15 = 0.65 and always
            // fire, while six or more maneuver only if bias plus mod exceeds 0.06.
            float roll = UnityEngine.Mathf.Lerp(0f, 0.6f, swarm.roachCount / 6f);
            if ((roll + maneuverRollMod + randomManeverPref) > 0.66f)
            {
                currentMode = eCombatMode.Maneuver;
                OnManeuverModeStart();
                return;
            }

            currentMode = eCombatMode.Fire;
            OnFireModeStart();
        }

        protected virtual float GetManeuverRollMod()
        {
            float roll = 0f;
            if (platoon.mobility.isInCover && platoon.mobility.terrainCover != eCover.Negative)
                roll -= 0.4f;
            if (platoon.trench.state != eTrenchState.None)
                roll -= 0.4f;
            if (platoon.parameters.isAA)
                roll -= 5f;
            if (platoon.weaponQueries.HasStaticWeapons())
                roll -= (platoon.parameters.isMechanized ? 0.4f : 10f);
            // A price of 40 or less costs nothing, a price of 140 or more costs 0.8, and a price
            // of 90 costs 0.4.
            roll -= UnityEngine.Mathf.Lerp(0f, 0.8f, (platoon.parameters.price - 40) / 100f);
            return roll;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            GizmoText.DrawText("Mode " + currentMode.ToString(), platoon.position, Color.white, 16, 48);
            Visualizer.primitives(eVisType.Gizmo).Point(maneuverPos, Color.magenta, 5);
        }
    }
}
