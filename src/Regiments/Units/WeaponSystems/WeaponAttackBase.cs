/*
 * A state machine for one attack, advanced by OnUpdate, which WeaponSystemBase.Update calls every
 * frame: Ready, Aiming, Engaging, Reload, Complete. Aiming runs a timer that only counts while the
 * unit is emplaced, then starts a UnitBurst. When the burst finishes, the request is done or the
 * unit stops being emplaced, the attack stops the burst, aborts the request and waits out a reload
 * timer. Complete is final and makes the owning UnitWeapon ready again.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Units.WeaponSystems
{
    public abstract class WeaponAttackBase
    {
        protected WeaponSystemBase weaponSys;
        protected BurstBase currentBurst;

        public AttackRequest request { get; protected set; }
        public UnitProjectileSpawner spawner { get; protected set; }
        public eStates state { get; protected set; }
        public MBTimer reloadTimer { get; protected set; }
        public MBTimer aimingTimer { get; protected set; }

        /// <summary>
        /// The base only stops a running burst; subclasses add their own cleanup after calling it.
        /// </summary>
        public virtual void OnAbort()
        {
            if (currentBurst != null)
            {
                currentBurst.Stop();
            }
        }
        public virtual void OnReady()
        {
        }

        /// <summary>
        /// Runs at the Ready step, so the aim interval uses the spawner and modifier values of that
        /// moment.
        /// </summary>
        protected virtual void Init()
        {
            float interval = GetAimInterval();

            aimingTimer = TimerManager.active.GetTimer(interval);
        }

        public virtual void OnUpdate()
        {
            switch (state)
            {
                case eStates.Ready:
                    {
                        Init();

                        state = eStates.Aiming;
                        OnReady();
                        break;
                    }
                case eStates.Aiming:
                    {
                        // A request finished while aiming goes straight to Complete with no
                        // reload.
                        if (request.isDone)
                        {
                            OnAbort();
                            state = eStates.Complete;
                            break;
                        }

                        // While not emplaced, the aiming timer is paused and reset every frame, so
                        // aiming starts over from zero after the unit moves. The scale is also
                        // redrawn from 0.95–1.05 each of those frames, and the last value drawn
                        // stays in use.
                        if (IsEmplaced() == false)
                        {
                            aimingTimer.paused = true;
                            aimingTimer.Reset();
                            aimingTimer.scale = UnityEngine.Random.Range(0.95f, 1.05f);
                        }
                        else
                        {
                            aimingTimer.paused = false;
                        }

                        // Checked in the same frame the timer is unpaused, so a finished timer
                        // fires at once when the unit becomes emplaced.
                        if (IsAimed())
                        {
                            currentBurst = new UnitBurst(weaponSys, request.target, request.indivTarget, spawner);
                            currentBurst.Start();
                            state = eStates.Engaging;
                        }
                        break;
                    }
                case eStates.Engaging:
                    {
                        // Any of the three conditions starts the reload: request done, burst
                        // finished, or the unit no longer emplaced.
                        if (request.isDone || currentBurst.isFinished || IsEmplaced() == false)
                        {
                            float interval = GetReloadInterval();
                            reloadTimer = TimerManager.active.GetTimer(interval);

                            // The burst is stopped before the request is aborted.
                            OnAbort();
                            request.Abort();
                            state = eStates.Reload;
                        }
                        break;
                    }
                case eStates.Reload:
                    {
                        if (reloadTimer.isDone)
                        {
                            state = eStates.Complete;
                        }
                        break;
                    }
                case eStates.Complete:
                default:
                    break;
            }
        }

        protected virtual bool IsAimed()
        {
            if (!aimingTimer.isDone) return false;
            if (!IsEmplaced()) return false;
            return true;
        }
        protected float GetAimInterval()
        {
            // With RANDOM_AIM_TIME set, the interval is uniform between 0 and aimingTime;
            // otherwise it is exactly aimingTime. Platoons displayed as artillery then multiply it
            // by their ArtyAimTime modifier.
            float interval = GLOBALOVERRIDES.RANDOM_AIM_TIME ? UnityEngine.Random.Range(0, spawner.valuesOnPrefab.aimingTime) : spawner.valuesOnPrefab.aimingTime;
            if (weaponSys.platoon.displayType == eDisplayType.Artillery) interval *= weaponSys.platoon.GetModifierValue(eModifierType.ArtyAimTime);
            return interval;
        }
        protected float GetReloadInterval()
        {
            // For example, reloadTime 4 with a ReloadTime modifier of 1.5 and RELOAD_MOD 1 gives
            // 6. For an artillery platoon, ARTY_RELOAD_MOD 2 makes that 12. The artillery
            // display-type modifier can apply on top of that, since the two checks are
            // independent.
            float interval = spawner.valuesOnPrefab.reloadTime *
                weaponSys.platoon.GetModifierValue(eModifierType.ReloadTime) *
                GLOBALOVERRIDES.RELOAD_MOD;

            if (weaponSys.platoon.parameters.isArtillery)
            {
                interval *= GLOBALOVERRIDES.ARTY_RELOAD_MOD;
            }

            if (weaponSys.platoon.displayType == eDisplayType.Artillery) interval *= weaponSys.platoon.GetModifierValue(eModifierType.ArtyReloadTime);

            return interval;
        }

        /// <summary>
        /// Returns false with no platoon or while the request is still initializing, and true when
        /// the platoon is not moving. When moving, a StaticOnly stabilizer gives false; otherwise
        /// the result is true unless the projectile is an emplace type and the platoon is not in
        /// Special mode.
        /// </summary>
        protected virtual bool IsEmplaced()
        {
            if (NullChecks.isNull(weaponSys.platoon))
            {
                return false;
            }

            if (request.state == AttackRequest.eState.Initializing)
            {
                return false;
            }

            bool isPltMoving = weaponSys.platoon.status.nonRotMoveStatus.isActive;
            if (!isPltMoving)
            {
                return true;
            }
            else
            {
                if (request.pLink.projectile.values.stabilizer == eStabilizerRating.StaticOnly && isPltMoving)
                {
                    return false;
                }

                return !request.pLink.projectile.values.isEmplaceType || weaponSys.platoon.mode.currentMode == ePltMode.Special;
            }
        }

        /// <summary>
        /// OnUpdate walks these states in declaration order, except that Aiming can jump straight
        /// to Complete.
        /// </summary>
        public enum eStates
        {
            Ready,
            Aiming,
            Engaging,
            Reload,
            Complete
        }
    }
}
