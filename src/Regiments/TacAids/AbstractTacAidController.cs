/*
 * Base for tactical-aid controllers placed at a world position by a calling commander. It gives
 * subclasses the direction toward the caller's nearest spawn zone. It also spawns the target
 * marker only for the local player's side and plays the placement sound only for the active
 * player.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
   public abstract class AbstractTacAidController : MonoBehaviour
   {
      [HideInInspector] public Commander caller;
      protected TacAidArticleInstance taai;

      /// <summary>
      /// Used by subclasses to skip their warm-up wait.
      /// </summary>
      [HideInInspector] public bool doInstant;

      [HideInInspector] public bool hideTarget;

      /// <summary>
      /// The aid's target is wherever this GameObject was placed.
      /// </summary>
      protected Vector3 targetPos => transform.position;

      public abstract void StartTacAid();

      ///<summary>Binds this controller to the given TacAid article.</summary>
      public void SetArticle(TacAidArticleInstance taai)
      {
         this.taai = taai;
      }

      protected Vector3 GetDirectionToSpawnZone()
      {
         SpawnZone zone = ZoneManager.active.spawnZones.FindClosestZoneForCommander(caller, targetPos);

         // If no spawn zone is found, it falls back to the maximum corner of the map bounds.
         Vector3 dirTo = ((zone == null) ? MapInfo.GetBounds().max : zone.core.position) - targetPos;
         dirTo = Vector3.Normalize(dirTo)._XZ();

         return dirTo;
      }

      protected virtual TacAidTargetVisuals SpawnTarget(GameObject prefab, TacAidParametersBase parameters)
      {
         TacAidTargetVisuals ttv = null;
         Vector3 dirToZone = GetDirectionToSpawnZone();

         // The marker appears only when it isn't hidden and the caller is on the active player's
         // side; otherwise this returns null, so callers must handle null.
         if (!hideTarget && caller.side == GameQueries.activePlayer.side)
         {
            // The marker faces away from the spawn zone.
            GameObject target = PoolsManager.Instantiate(prefab, transform.position, WPUtils.LookRotation(-dirToZone), null);
            ttv = target.GetComponent<TacAidTargetVisuals>();
            ttv.Initialize(caller.color, parameters);
         }

         return ttv;
      }

      protected virtual void PlayPlacementSound(SoundParameters sound)
      {
         // The placement sound plays only for the active player's own calls, not for their allies.
         if (sound != null && caller == GameQueries.activePlayer)
            SoundEffectsManager.active.PlaySound(sound, transform.position);
      }
   }
}
