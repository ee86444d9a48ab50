/*
 * Applies a timed affect, such as a buff, to platoons near the placed point. StartTacAid plays the
 * sound and shows the marker, then a coroutine waits out the warm-up, applies the affect once to
 * every qualifying platoon within the radius, and destroys this GameObject.
 */
using System.Collections;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
   public class AffectTacAidController : AbstractTacAidController
   {
      private AffectTacAidParameters parameters;

      private TacAidTargetVisuals targetVisuals;

      public void SetParameters(AffectTacAidParameters parameters)
      {
         this.parameters = parameters;
      }

      /// <summary>
      /// SetParameters must be called first, because every step here reads parameters.
      /// </summary>
      public override void StartTacAid()
      {
         PlayPlacementSound(parameters.placeSound);

         targetVisuals = SpawnTarget(parameters.targetPrefab, parameters);

         StartCoroutine(ApplyAffect());
      }

      private IEnumerator ApplyAffect()
      {
         // doInstant skips the warm-up and applies the affect at once.
         yield return new WaitForSeconds(doInstant ? 0 : parameters.warmUpTime);

         var platoons = GameQueries.GetAllPlatoons();

         for (int i = 0; i < platoons.Count; i++)
         {
            PlatoonCore plt = platoons[i];
            if (IsApplicableTo(plt) && plt.DistanceTo(transform.position) <= parameters.affectedArea)
            {
               plt.AddAffect(parameters.affectType, parameters.duration);
               // The buff visual uses the same duration as the affect itself.
               plt.gfx.AddBuffGFX(parameters.buffEffectPrefab, parameters.duration);
            }
         }

         Destroy(gameObject);
      }

      private bool IsApplicableTo(PlatoonCore plt)
      {
         // The flags are combined with OR. The caller's own platoons share its side, so
         // applyToAllies covers them too, while applyToOwn alone reaches only the caller's
         // platoons.
         if ((caller.side == plt.side && parameters.applyToAllies) || 
            (caller.side != plt.side && parameters.applyToEnemies) ||
            (caller == plt.commander && parameters.applyToOwn))
            
            return true;

         return false;
      }
   }
}
