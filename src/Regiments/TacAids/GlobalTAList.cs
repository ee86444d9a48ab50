/*
 * Keeps the scene's list of every tactical-aid parameter asset, reachable through the static
 * active accessor; it also runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
   [ExecuteInEditMode]
   public class GlobalTAList : GlobalBehaviour
   {
      private static readonly SingletonAccessor<GlobalTAList> ia = new SingletonAccessor<GlobalTAList>();
      /// <summary>
      /// Returns the instance held by the singleton accessor.
      /// </summary>
      public static GlobalTAList active => ia.instance;

      public List<TacAidParametersBase> allTAs;

      protected override void Awake()
      {
         base.Awake();
      }
   }
}
