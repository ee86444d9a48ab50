/*
 * Asset that holds a unit's death effect settings and adds the death controller that matches the
 * unit's archetype.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/UnitDeathRig")]
    public class UnitDeathRig : ScriptableObject
    {
        public List<DeathEffectsData> effects;

        /// <summary>
        /// Adds exactly one controller for Land, Static or Helo and appends it to componentsToLink;
        /// for any other archetype nothing is added. The effects list is not read here.
        /// </summary>
        public void AddRigsComponents(UnitCore unitCore, UnitConstructor.UnitNexus nexus, ref List<UnitBaseClass> componentsToLink, UnitParameters.eUnitArchetype archetype)
        {
            if (archetype == UnitParameters.eUnitArchetype.Land)
            {
                var core = unitCore.gameObject.AddComponent<UnitDeathController>();
                componentsToLink.Add(core);
            }
            else if (archetype == UnitParameters.eUnitArchetype.Static)
            {
                var core = unitCore.gameObject.AddComponent<UnitStaticDeathController>();
                componentsToLink.Add(core);
            }
            else if (archetype == UnitParameters.eUnitArchetype.Helo)
            {
                var core = unitCore.gameObject.AddComponent<UnitHeloDeathController>();
                componentsToLink.Add(core);
            }
        }
    }
}
