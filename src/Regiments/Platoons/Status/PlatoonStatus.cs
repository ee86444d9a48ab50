/*
 * Building blocks for timed platoon status. PltStatus is a flag that stays active for a fixed
 * period after Activate. PltValueStatus stacks StatusEffect entries, each with its own timer and a
 * value that may fade linearly, and reports their sum or maximum. PltCumulativeValueStatus also
 * restarts every running effect when one is added. PltIDStatus raises identification to the higher
 * level, steps it down one level per timer period and calls registered handlers. PltAttackedRecord
 * captures a single hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments.Platoons.Status
{
    public class PltAttackedRecord
    {
        public PlatoonCore attacker;
        public eDisplayType attackerType;
        public eHitDirection hitDirection;
        public int AP;
        public bool isHeat;
        public float actualDmg;
        public float potentialDmg;
        public float timeSinceAttack;
        public bool isRelevant
        {
            get
            {
                // Relevant for 15 seconds of timeSinceAttack, and only while the attacker exists,
                // is not retreating and is not panicking. Nothing in this class advances
                // timeSinceAttack.
                return (timeSinceAttack <= 15f && NullChecks.isNotNull(attacker) && !attacker.isRetreating && attacker.suppression.currentState != eSupressionState.Panic);
            }
        }
        public static PltAttackedRecord ParseDamageData(ProjectileAssignment assignment, DirectHitData hitData, float damage)
        {
            // Hits with no shooter, or dealing 0.5 damage or less, give null, so callers must
            // handle null.
            if (NullChecks.isNull(assignment.shooter) || damage <= 0.5f)
                return null;

            eHitDirection direction = ProjectileQueries.DetermineHitDirection(assignment.target as PlatoonCore, hitData.direction);
            return new PltAttackedRecord() { hitDirection = direction, attacker = assignment.shooter, attackerType = assignment.shooter.displayType, actualDmg = damage, potentialDmg = hitData.damage, AP = hitData.AP, isHeat = hitData.isHeat };
        }
    }

    public class PltCumulativeValueStatus : PltValueStatus
    {
        public PltCumulativeValueStatus(float standardEventLength, bool smoothFade) : base(standardEventLength, smoothFade) { }
        public override void Activate(float value)
        {
            base.Activate(value);
            // Resets every unexpired effect, including the new one, so repeated activations keep
            // all stacked values alive until the last one expires.
            for (int i = 0; i < effects.Count; i++)
                effects[i].Refresh();
        }
        public override void Activate(float value, float timeout)
        {
            base.Activate(value, timeout);
            for (int i = 0; i < effects.Count; i++)
                effects[i].Refresh();
        }
    }

    public class PltIDStatus
    {
        public eIdentification ident { get; protected set; }
        protected MBTimer degradeTimer;
        public List<System.Action<eIdentification>> IdentChangedHandlers;

        public PltIDStatus(float timeOutPeriod)
        {
            // Handlers are called in list order on each notification; one added twice runs twice.
            IdentChangedHandlers = new List<Action<eIdentification>>(100);
            degradeTimer = TimerManager.active.GetPersistentTimer(timeOutPeriod, "ID status degrade");
            degradeTimer.TimerElapsed += TimeOutHandler;
        }

        public void Activate(eIdentification newIdent)
            {
            Upgrade(newIdent);
            // Only Type or Full start the degrade timer; other levels still go through Upgrade.
            if (newIdent == eIdentification.Type || newIdent == eIdentification.Full)
                degradeTimer.Start();
        }

        void TimeOutHandler()
        {
            Degrade();
            // Restarting after each step lowers Full to Type, then to None, one period apart; the
            // timer keeps firing after None with no further change.
            degradeTimer.Start();
        }

        void Upgrade(eIdentification newIdent)
        {
            if (ident == newIdent)
                return;
            // Relies on enum order, so the larger value wins and a lower level never downgrades.
            // Handlers are still called, with the unchanged level.
            int newIdentInt = (int)newIdent;
            int idInt = (int)ident;
            int maxInt = Mathf.Max(idInt, newIdentInt);
            ident = (eIdentification)maxInt;
            InvokeEvent(ident);
        }

        void Degrade()
        {
            switch (ident)
            {
                case eIdentification.Full:
                    ident = eIdentification.Type;
                    InvokeEvent(ident);
                    break;
                case eIdentification.Type:
                    ident = eIdentification.None;
                    InvokeEvent(ident);
                    break;
                default:
                    break;
            }
        }

        void InvokeEvent(eIdentification ident)
        {
            for (int i = 0; i < IdentChangedHandlers.Count; i++)
                IdentChangedHandlers[i](ident);
        }

        public virtual void OnDestroy()
        {
            TimerManager.active.RemovePersistentTimer(degradeTimer);
            degradeTimer = null;
        }
    }

    public class PltStatus
    {
        protected MBTimer timer;

        public PltStatus(float timeOutPeriod)
        {
            timer = TimerManager.active.GetPersistentTimer(timeOutPeriod, "status");
            // Forced finished at construction, so the status starts inactive until Activate.
            timer.ForceFinish();
        }

        public void Activate()
        {
            timer.Reset();
        }

        public bool isActive
        {
            get
            {
                // After OnDestroy clears the timer, isActive reads false; remainingTime has no
                // such check.
                if (timer == null)
                    return false;
                return !timer.isDone;
            }
        }

        public float remainingTime { get { return timer.timeLeft; } }

        public virtual void OnDestroy()
        {
            TimerManager.active.RemovePersistentTimer(timer);
            timer = null;
        }
    }

    public class PltValueStatus
    {
        protected List<StatusEffect> effects;
        protected float standardEventLength;
        protected bool smoothFade;

        public PltValueStatus(float standardEventLength, bool smoothFade = false)
        {
            this.standardEventLength = standardEventLength;
            this.smoothFade = smoothFade;
            effects = new List<StatusEffect>();
        }

        public virtual void Activate(float value)
        {
            effects.Add(new StatusEffect(value, standardEventLength, smoothFade));
        }

        public virtual void Activate(float value, float timeout)
        {
            effects.Add(new StatusEffect(value, timeout, smoothFade));
        }

        public bool isActive
        {
            get
            {
                // Finished effects are pruned only here, not in combinedValue or maxValue.
                effects.RemoveAll(e => e.IsCompleted);
                return (effects.Count > 0);
            }
        }

        public float combinedValue
        {
            get
            {
                float sum = 0f;
                for (int i = 0; i < effects.Count; i++)
                    sum += effects[i].value;
                return sum;
            }
        }

        public float maxValue
        {
            get
            {
                // Starts at 0, so an empty list gives 0 and negative values never win.
                float value = 0f;
                for (int i = 0; i < effects.Count; i++)
                    value = Mathf.Max(value, effects[i].value);
                return value;
            }
        }
    }

    public class StatusEffect
    {
        protected float intitialValue;
        private MBTimer timer;
        private bool smoothFade;

        public bool IsCompleted { get { return timer.isDone; } }
        public float value
        {
            get
            {
                if (smoothFade)
                    return Mathf.Lerp(0f, intitialValue, timer.relativeTimeLeft);
                return (timer.isDone) ? 0f : intitialValue;
            }
        }

        public StatusEffect(float initialValue, float time, bool smoothFade = false)
        {
            this.intitialValue = initialValue;
            timer = TimerManager.active.GetTimer(time);
            this.smoothFade = smoothFade;
        }

        public void Refresh()
        {
            // Only running effects restart; finished ones are not revived.
            if (!timer.isDone)
                timer.Reset();
        }
    }
}
