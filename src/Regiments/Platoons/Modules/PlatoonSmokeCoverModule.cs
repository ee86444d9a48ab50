/*
 * When the platoon starts switching to Retreat and its unit parameters name a retreat effect, this
 * module turns on retreat protection with no end time. It spawns that effect at each unit after a
 * short random delay and starts a 15-second persistent timer, whose handler turns the protection
 * off. On the platoon's removal it unhooks both handlers, returns the timer and stops any pending
 * effect coroutines.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonSmokeCoverModule : PlatoonBaseClass
    {
        MBTimer protectionTimer;

        void Start()
        {
            // The protection is enabled with Mathf.Infinity, so this timer alone bounds it; it is
            // kept stopped until a retreat starts it.
            protectionTimer = TimerManager.active.GetPersistentTimer(15f, "pltsmokecover");
            protectionTimer.Stop();
            protectionTimer.TimerElapsed += ProtectionTimerFinishedHandler;
            events.ModeChangeStarted += OnModeChange;
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
                return;
            protectionTimer.TimerElapsed -= ProtectionTimerFinishedHandler;
            events.ModeChangeStarted -= OnModeChange;
            TimerManager.active.RemovePersistentTimer(protectionTimer);
            StopAllCoroutines();
        }

        void OnModeChange(ePltMode newMode)
        {
            if (newMode == ePltMode.Retreat && platoon.parameters.unitParameters.retreatEffect != null)
            {
                platoon.modifiers.EnableAffect(eAffectType.Affect_Retreat_Protection, Mathf.Infinity);
                SpawnEffects();
                protectionTimer.Start();
            }
        }

        void ProtectionTimerFinishedHandler()
        {
            platoon.modifiers.DisableAffect(eAffectType.Affect_Retreat_Protection);
        }

        void SpawnEffects()
        {
            for(int i = 0; i < unitManager.unitCount; i++)
            {
                UnitCore unit = unitManager.units[i];
                StartCoroutine(PerUnitEffects(unit));
            }
        }

        IEnumerator PerUnitEffects(UnitCore unit)
        {
            // Each unit's effect is staggered by a random delay of 0.033 to 0.3 s. The unit may be
            // gone by then, so it is checked again before spawning.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.033f, 0.3f));
            if (NullChecks.isNull(unit))
                yield break;
            GameObject prefab = platoon.parameters.unitParameters.retreatEffect;
            PoolsManager.Instantiate(prefab, unit.position, unit.rotation._Y());
        }
    }
}
