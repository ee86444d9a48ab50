/*
 * Runs a combat air patrol over a square box around the placed point. After the warm-up, a
 * coroutine checks the box every 0.1 s for enemy air units or spotted enemy helicopters. For each
 * target found, up to numberOfAirUnits times, it spawns one air unit after a reaction delay. The
 * controller tracks its own units through the AirUnitRemoved event. Once the runs are over, or a
 * unit dies, Update destroys the controller after the last unit is gone and unsubscribes from the
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
   public class AirPatrolTacAidController : AbstractTacAidController
   {
      protected AirPatrolTacAidParameters parameters;

      protected List<AirUnitCore> airUnits;
      protected bool isToFinalize;

      protected Bounds monitorBounds;

      /// <summary>
      /// When set, units spawn in the direction of customSpawnPos instead of toward the spawn zone.
      /// </summary>
      public bool hasCustomSpawnPos;
      public Vector3 customSpawnPos;

      /// <summary>
      /// runCount counts the runs that have started. pendingSpawns counts spawns still waiting out
      /// their reaction delay.
      /// </summary>
      protected int runCount;
      protected int pendingSpawns;

      public void SetParameters(AirPatrolTacAidParameters parameters)
      {
         this.parameters = parameters;

         // SetParameters must run before StartTacAid, because this is where the unit list is
         // created.
         airUnits = new List<AirUnitCore>();
      }

      public override void StartTacAid()
      {
         // Subscribed here and removed in Update just before the GameObject is destroyed.
         AirUnitEvents.AirUnitRemoved += AirUnitRemovedHandler;

         // The box has a zero Y size, so positions are put through _XZ before Contains, the same
         // as the center. For example, extent 500 gives a 1000-by-1000 box.
         monitorBounds = new Bounds(targetPos._XZ(), new Vector3(parameters.airPackage.patrolBoxExtent * 2, 0f, parameters.airPackage.patrolBoxExtent * 2));

         PlayPlacementSound(parameters.placeSound);

         SpawnTarget(parameters.targetPrefab, parameters);

         StartCoroutine(MonitorArea()); ;
      }

      protected override TacAidTargetVisuals SpawnTarget(GameObject prefab, TacAidParametersBase parameters)
      {
         TacAidTargetVisuals ttv = null;
         Vector3 dirToZone = GetDirectionToSpawnZone();

         if (!hideTarget && caller.side == GameQueries.activePlayer.side)
         {
            GameObject target = PoolsManager.Instantiate(prefab, transform.position, WPUtils.LookRotation(-dirToZone), null);
            ttv = target.GetComponent<TacAidTargetVisuals>();
            ttv.Initialize(caller.color, parameters);
         }

         return ttv;
      }

      private void Update()
      {
         // Waits for the last unit to be removed before tearing down, so the handler still sees
         // every unit it owns.
         if (isToFinalize && airUnits.Count == 0)
         {
            AirUnitEvents.AirUnitRemoved -= AirUnitRemovedHandler;
            Destroy(gameObject);
         }
      }

      private IEnumerator MonitorArea()
      {
         yield return new WaitForSeconds(doInstant ? 0 : parameters.warmUpTime);

         var deltaT = 0.1f;
         var wfs = new WaitForSeconds(deltaT);
         float timeElapsed = 0;
         float delay = 0;

         // Stops when the patrol time is used up or every allowed run has started. Each tick adds
         // 0.1 s, so a 60 s patrol is 600 ticks.
         while (timeElapsed < parameters.airPackage.patrolDuration && runCount < parameters.numberOfAirUnits)
         {
            ITargetable target = null;

            // While the cooldown between runs is still counting down, targets are not searched.
            if (delay <= 0 && TryFindAirTargets(out target))
            {
               StartCoroutine(SpawnAirUnits(target));
               runCount += 1;
               pendingSpawns += 1;
               // With the default 30–40 s range, the next run cannot start for at least 30 s.
               delay = parameters.delayBetweenRuns.randomValue;
            }

            delay = Mathf.Max(0, delay - deltaT);

            timeElapsed += deltaT;

            yield return wfs;
         }

         // Holds off finalizing until every delayed spawn has resolved, so Update can't destroy
         // the controller first.
         while (pendingSpawns > 0)
            yield return wfs;

         isToFinalize = true;
      }

      private IEnumerator SpawnAirUnits(ITargetable target)
      {
         var distToMonCenter = target.GetPosition().XZDistTo(monitorBounds.center);
         // The delay grows with the target's distance from the box center. For example, 250 m from
         // center in a box of extent 500 passes 0.5 to reactionDelay.Lerp.
         var spawnDelay = parameters.reactionDelay.Lerp(distToMonCenter / parameters.airPackage.patrolBoxExtent);

         yield return new WaitForSeconds(doInstant ? 0 : spawnDelay);

         // The counter drops before the target check, so a target that has vanished still frees
         // the wait in MonitorArea.
         pendingSpawns -= 1;

         if (NullChecks.isNotNull(target))
            SpawnAirUnit(target);
      }

      private void SpawnAirUnit(ITargetable target)
      {

         Vector3 spawnPoint = GetSpawnPosition();

         AirUnitConstructor constructor = new AirUnitConstructor(parameters.airUnit);
         AirUnitCore airUnit = constructor.MakeAirUnit(spawnPoint);

         airUnit.taController = this;
         // Links the unit back to this controller and its parameters.
         airUnit.taParameters = parameters;

         airUnits.Add(airUnit);

         parameters.airPackage.Setup(target, airUnit);
      }

      private Vector3 GetSpawnPosition()
      {
         if (hasCustomSpawnPos)
         {
            Vector3 dir = (customSpawnPos - targetPos).normalized;

            // Puts the unit spawnDistance away along the flattened direction and spawnHeight up.
            // With the defaults that is 1000 m out and 300 m up.
            return (targetPos + dir * parameters.spawnDistance)._XZ() + Vector3.up * parameters.spawnHeight;
         }
         else
         {
            Vector3 dirToZone = GetDirectionToSpawnZone();

            return (targetPos + dirToZone * parameters.spawnDistance)._XZ() + Vector3.up * parameters.spawnHeight;
         }
      }

      private void AirUnitRemovedHandler(AirUnitCore airUnit, AirUnitDeathEventData aded)
      {
         // Ignores units that belong to other controllers.
         if (airUnits.Contains(airUnit))
         {
            airUnits.Remove(airUnit);

            // Death data is present only when the unit died. A loss adds half of the scaled loss
            // delay to the article's recharge.
            if (aded != null)
            {
               if (taai != null)
               {
                  taai.AddDelay(parameters.rechargeDelay * GLOBALS.AIRUNIT_LOSS_EXTRA_DELAY_FRAC * 0.5f);
               }

               airUnits.Remove(airUnit);

               // Cancels the monitoring loop and any pending spawns, so no more runs happen after
               // a loss.
               StopAllCoroutines();

               isToFinalize = true;
            }
         }
      }

      bool TryFindAirTargets(out ITargetable target)
      {
         target = GetTarget();
         if (NullChecks.isNotNull(target))
            return true;

         return false;
      }

      /// <summary>
      /// Sorts platoons in ascending order of rating, so the last element is the best target.
      /// </summary>
      private class TargetComparer : IComparer<PlatoonCore>
      {
         private Vector3 targetPos;
         private Commander caller;

         public TargetComparer(Vector3 targetPos, Commander caller)
         {
            this.targetPos = targetPos;
            this.caller = caller ?? throw new System.ArgumentNullException(nameof(caller));
         }

         public int Compare(PlatoonCore tgtA, PlatoonCore tgtB)
         {
            float rankingA = GetTargetRating(tgtA);
            float rankingB = GetTargetRating(tgtB);

            return rankingA.CompareTo(rankingB);
         }

         private float GetTargetRating(PlatoonCore plt)
         {
            // Example: 4 units, no stealth, unidentified and 250 m away scores 40 + 17.5 = 57.5
            // before the side and slave terms.
            float rank = plt.unitCount * 10;

            rank -= plt.modifiers.GetModifierValue(eModifierType.AdditionalStealthMeters) / 2;

            // Lerp clamps its factor, so identified platoons costing 100 or more per unit get the
            // full 50.
            if (plt.isIdentified)
               rank += Mathf.Lerp(0, 50, plt.parameters.price / plt.parameters.maxUnitCount / 100);

            // Nearer is better: 35 at 0 m, 17.5 at 250 m, and 0 from 500 m onward.
            rank += Mathf.Lerp(35, 0, plt.DistanceTo(targetPos) / 500);

            rank += plt.side == caller.side ? -25 : 0;
            rank += plt.isSlave ? 10 : 0;

            return rank;
         }
      }

      /// <summary>
      /// Enemy air units inside the box and not evacuating come first and one is picked at random.
      /// Only when there are none are spotted enemy helicopters in the box ranked. Null means there
      /// is no target this tick.
      /// </summary>
      private ITargetable GetTarget()
      {
         var mySide = caller.side;
         var enySide = DiplomacyUtils.GetOppositeSide(caller.side);

         var enyAirUnits = GameQueries.airUnits.Where(a => a.side == enySide && monitorBounds.Contains(a.position._XZ()) && !a.isEvacing).ToList();

      if (enyAirUnits.Count > 0)
      {
         return enyAirUnits.GetRandom();
      }

      var enyHelicopters =
         GameQueries.GetAllPlatoons().Where(plt => 
            plt.parameters.isHelicopter && monitorBounds.Contains(plt.positionXZ) && plt.IsSpotted() && plt.side == enySide).ToList();

      if (enyHelicopters.Count > 0)
      {
         // The reference point is moved at random within 100 m, which varies the distance term
         // between searches.
         var comparer = new TargetComparer(targetPos.RandomizeCircular(100f), caller);
         enyHelicopters.Sort(comparer);

         return enyHelicopters.Last();
      }

      return null;
    }
   }
}
