/*
 * Per-weapon settings: localization ID, active and key flags, projectile prefab, and a model
 * attached where attachQuery finds a part, gun_end by default.
 */
using System;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Dismounts.Rigging
{
    [Serializable]
    public class BoidWeaponData
    {
        public string locID;
        public bool isActive = true;
        public bool isKeyWeapon;

        public GameObject projectilePrefab;

        [Space(3)]
        public GameObject weaponModel;
        public ModelPartQuery attachQuery = new ModelPartQuery(ModelPart.eModelPart.gun_end);
    }
}
