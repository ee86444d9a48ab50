/*
 * Land hull turret controller whose rotation and rotation-speed hooks do nothing, so no turret
 * turning happens.
 */
using UnityEngine;

namespace meldefen.Regiments.Units {
    public class UnitLandHullTurretController : UnitTurretController
    {
        protected override void UpdateTurretRotation() { }
        protected override void UpdateRotSpeed_Target() { }
        protected override void UpdateRotSpeed_Scan() { }
    }
}
