/*
 * Base for world UI pieces tied to a parent unit, resolved once in Start and not refreshed when
 * the object is re-enabled.
 */
using meldefen.Regiments.Units;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class WorldUIModuleUnitLinked : WorldUIModuleBase {
        protected UnitCore unit;

        protected override void Start() {
            base.Start();
            unit = GetComponentInParent<UnitCore>();
        }

    }
}
