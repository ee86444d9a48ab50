/*
 * Holds the inspector-set task force lists for each coalition and hands them out by coalition
 * through the static instance.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using System;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using UnityEngine;

    public class SkirmishTFList : SerializedMonoBehaviour
    {
        public List<ForceSetupParameters> warpacForces;
        public List<ForceSetupParameters> natoForces;
        private static SingletonAccessor<SkirmishTFList> ia = new SingletonAccessor<SkirmishTFList>(false);

        public static SkirmishTFList instance =>
            ia.instance;

        public List<ForceSetupParameters> GetForcesForCoalition(eCoalitions coalition)
        {
            switch (coalition)
            {
                // Unrestricted gets a new combined list, with WARPAC forces first and NATO forces
                // after them.
                case eCoalitions.Unrestricted:
                {
                    List<ForceSetupParameters> allForces = new List<ForceSetupParameters>();
                    allForces.AddRange(this.warpacForces);
                    allForces.AddRange(this.natoForces);
                    return allForces;
                }
                case eCoalitions.NATO:
                    // NATO and WARPAC return the stored list itself, so any change the caller
                    // makes alters it.
                    return this.natoForces;

                case eCoalitions.WARPAC:
                    return this.warpacForces;
            }
            // Any other coalition value throws.
            throw new Exception("Invalid coalition");
        }
    }
}
