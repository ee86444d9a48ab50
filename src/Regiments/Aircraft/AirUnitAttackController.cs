/*
 * Runs one aircraft's attack. SetTarget stores a primary target and a scatter target and
 * subscribes to the unit's events. TargetApproached triggers Engage, which starts one Burst per
 * weapon spawner, and Update calls Finish once every burst reports finished. Panic, evac or death
 * end the attack early through Finish, and suppression before engagement swaps the primary target
 * for the scatter target. If the target becomes null mid-flight, Update substitutes a point target
 * near the last known position once. Finish and OnDisable both use Clear, which detaches every
 * handler and stops the bursts, and isWinchester then halts Update.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitAttackController : AirUnitBaseClass
    {
        List<Burst> activeBursts = new List<Burst>();
        protected Vector3 lastTgtPos;
        /// <summary>
        /// Set once a fallback point target replaces a lost target, so the substitution happens at
        /// most once per SetTarget.
        /// </summary>
        protected bool bkpTargetSet;

        public ITargetable target
        {
            get;
            protected set;
        }
        public ITargetable scatterTarget
        {
            get;
            protected set;
        }
        public bool isWinchester
        {
            get;
            protected set;
        }

        void OnDisable() => Clear();
        void Update()
        {
            if (isWinchester) return;
            if (!bkpTargetSet)
            {
                // lastTgtPos is refreshed every frame while the target exists, so the fallback
                // lands near where the target was last seen.
                if (target.IsNotNull())
                    lastTgtPos = target.GetPosition();
                else
                {
                    target = new PointTarget(lastTgtPos.RandomizeCircular(15), eTargetType.TacAidTarget);
                    bkpTargetSet = true;
                }
            }

            if (activeBursts.Count > 0)
            {
                if (activeBursts.All(b => b.isFinished))
                    Finish();
            }
        }

        public void SetTarget(ITargetable target, ITargetable scatterTarget)
        {
            this.target = target;
            this.scatterTarget = scatterTarget;
            bkpTargetSet = false;
            // target must be non-null here, since its position seeds lastTgtPos.
            lastTgtPos = target.GetPosition();

            events.Panicked += Finish;
            events.Suppressed += SuppressedHandler;
            events.EvacReached += Finish;
            events.Died += Finish;
            events.TargetApproached += Engage;

            isWinchester = false;
        }

        public void Engage()
        {
            events.TargetApproached -= Engage;
            events.Suppressed -= SuppressedHandler;

            activeBursts = new List<Burst>();
            for (int i = 0; i < weapons.spawners.Count; i++)
            {
                var sp = weapons.spawners[i];
                // Spawner i gets coyDelay times i as the third Burst argument, so with coyDelay
                // 0.5 spawners 0, 1 and 2 get 0, 0.5 and 1.
                var burst = new Burst(target, sp, sp.valuesOnPrefab.coyDelay * i);
                burst.Start();
                activeBursts.Add(burst);
            }
        }

        void SuppressedHandler()
        {
            target = scatterTarget;
            events.Suppressed -= SuppressedHandler;
        }

        public void Finish()
        {
            Clear();
            events.OnAttackCompleted();
            isWinchester = true;
        }

        public void Clear()
        {
            if (events.isNotNull())
            {
                events.Panicked -= Finish;
                events.EvacReached -= Finish;
                events.Died -= Finish;
                events.TargetApproached -= Engage;
                events.Suppressed -= SuppressedHandler;
            }

            if (activeBursts.isNotNull())
            {
                activeBursts.ForEach(b => b.Stop());
                activeBursts.Clear();
            }
        }
    }
}
