/*
 * Asset for an area affect aid. It creates a bare GameObject with an AffectTacAidController and
 * reports its radius as the affected area and its warm-up as the time on target.
 */
using UnityEngine;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.TacAids
{
   [CreateAssetMenu(menuName = "Gameplay/TacAid/Affect TacAid")]
   public class AffectTacAidParameters : TacAidParametersBase
   {
      public eAffectType affectType;
      public float duration = 30;

      public bool applyToAllies;
      public bool applyToEnemies;
      public bool applyToOwn = true;

      public GameObject buffEffectPrefab;

      [Space(5)]
      public float radius = 50;

      /// <summary>
      /// With the default radius of 50, platoons within 50 units of the point are affected.
      /// </summary>
      public override float affectedArea => radius;
      public override float timeOnTarget => warmUpTime;

      /// <summary>
      /// Returns the controller without starting it; StartTacAid must be called afterward.
      /// </summary>
      public override AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller)
      {
         var go = new GameObject("TacAid_" + name);
         go.transform.position = position;

         var affectTac = go.AddComponent<AffectTacAidController>();
         affectTac.caller = caller;
         affectTac.SetParameters(this);

         return affectTac;
      }

      /// <summary>
      /// Does nothing: this aid has no pooled objects to warm up.
      /// </summary>
      public override void Prewarm()
      {
      }
   }
}
