/*
 * Each frame until the session ends, this module adds up vote-point income from every objective
 * zone held by Red or Blue and credits each side's total to the VP bank. The income is the frame's
 * delta time scaled by a start-up ramp and by accumMult, so a side earns points per second for
 * each zone it holds. Subclasses can change how a zone is counted or how much it pays.
 */
using System;
using meldefen.Mapping;
using meldefen.Regiments.Zones;
using UnityEngine;
using Random = UnityEngine.Random;
using Math = System.Math;

namespace meldefen.Regiments.GameModes
{
    public abstract class AccumulatingVPModule : GameModeVPModuleBase
    {
        protected float startGracePeriod;

        protected float accumMult = 1;

        protected override void SceneUpdate()
        {
            if (isStopped) return;

            UpdateVPCount();
        }
        
        protected virtual void UpdateVPCount()
        {
            float accumRed = 0;
            float accumBlue = 0;

            foreach (var objZone in ZoneManager.active.objZones)
            {
                ProcessObjectiveZone(objZone, ref accumRed, ref accumBlue);
            }

            VPBank.active.AddPoints(eSides.Red, accumRed);
            VPBank.active.AddPoints(eSides.Blue, accumBlue);
        }

        protected virtual void ProcessObjectiveZone(ObjectiveZone objZone, ref float incomeRed, ref float incomeBlue)
        {
            // Red is checked first, so a zone that belongs to both sides counts for Red only. A
            // zone that belongs to neither side adds nothing.
            if (objZone.core.allegiance.BelongsTo(eSides.Red))
            {
                incomeRed += GetVPForObjective(objZone);
            }
            else if (objZone.core.allegiance.BelongsTo(eSides.Blue))
            {
                incomeBlue += GetVPForObjective(objZone);
            }
        }

        protected virtual float GetVPForObjective(ObjectiveZone objZone)
        {
            // make flat first minutes,
            var elapsedSeconds = (float)GameTime.active.gameSpan.TotalSeconds;
            // Mathf.Lerp clamps its factor to 0..1. With a grace period of 120, the multiplier is
            // 0.25 at 30 s and stays at 1 from 120 s on. A value of 0 turns the ramp off and
            // avoids dividing by zero.
            var gracePeriodMult = startGracePeriod == 0 ? 1 : Mathf.Lerp(0, 1, elapsedSeconds / startGracePeriod);

            return Time.deltaTime * gracePeriodMult * accumMult;
        }
    }
}
