/*
 * Base asset for air packages: the weapon list added to the unit at setup, the target-point height
 * offset, the Winchester hide flag and an abstract affected area.
 */
namespace meldefen.Regiments.Aircraft {

    using System.Collections.Generic;
    using UnityEngine;
    
    public abstract class AirPackageParametersBase : ScriptableObject {
        public bool HideWeaponsOnWinchester = true;
        public float targetPointHeightOffset = 50f;
        public abstract float affectedArea { get; }

        public List<WeaponData> weapons;

        private void AddWeapon() {
            weapons.Add(new WeaponData());
        }
    }
    
}
