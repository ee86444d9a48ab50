/*
 * Asset for the air patrol aid. It sets which air unit and patrol package to use, the spawn
 * placement, how many runs are allowed and the delay ranges, and creates the controller on a new
 * GameObject.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
   [CreateAssetMenu(menuName = "Gameplay/TacAid/AirPatrol TacAid")]
   public class AirPatrolTacAidParameters : TacAidParametersBase
   {
      public AirUnitParameters airUnit;
      public CAPAirPackageParameters airPackage;

      [Space(10)]
      public float spawnDistance = 1000;
      public float spawnHeight = 300;

      [Range(1,4)]
      public int numberOfAirUnits = 2;

      [Space(10)]
      public float timeBetweenSpawn = 4;

      /// <summary>
      /// The wait after a run starts before another target can trigger a run.
      /// </summary>
      public FloatRange delayBetweenRuns = new FloatRange(30, 40);

      /// <summary>
      /// A range for reactionDelay.Lerp, which is driven by the target's distance from the patrol
      /// box center.
      /// </summary>
      public FloatRange reactionDelay = new FloatRange(3, 6);

      /// <summary>
      /// The extent is half the width of the patrol box.
      /// </summary>
      public override float affectedArea => airPackage.patrolBoxExtent;

      public override float timeOnTarget => callInDelay;

      /// <summary>
      /// Returns the controller without starting it; StartTacAid must be called afterward.
      /// </summary>
      public override AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller)
      {
         var go = new GameObject("TacAid_" + name);
         go.transform.position = position;

         var airTac = go.AddComponent<AirPatrolTacAidController>();
         airTac.caller = caller;
         airTac.SetParameters(this);

         return airTac;
      }

      public override void Prewarm()
      {
         foreach (var data in airPackage.weapons)
         {
            // Pools 10 projectiles for each active weapon in the package.
            if (data.isActive)
               PoolsManager.active.LazilyInitializeNewPool(data.projectilePrefab, 10);
         }
      }
   }
}
