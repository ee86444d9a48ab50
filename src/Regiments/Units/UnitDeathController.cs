/*
 * Builds the wreck for a land unit when it dies. It asks WreckManager for a wreck and moves the
 * move effects onto it. It records the trench pose before the trench's own death handling runs,
 * and adds one DeathEffectPlayer per death-rig effect. Finally it registers a UnitWreckRecord that
 * says whether any effect blows the unit up.
 */
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Units {
    public class UnitDeathController : UnitDeathControllerBase
    {
        #region UnitDeathControllerBase
        protected override void MakeDeadInstance() {
            // Direct cast, so a visual rig of another type throws InvalidCastException here.
            var lvRig = (UnitLandMPSVisualRig)visualRig;

            var wreck = WreckManager.active.MakeUnitWreck(unit, lvRig, platoon.camoParams, out var holeRoots);
            
            var moveEffects = unit.GetComponentInChildren<MoveEffectsController>();
            if(moveEffects != null) {
                // The move effects are moved onto the wreck before the unit object is destroyed in
                // Die. They stop sampling and are unbound from the unit.
                moveEffects.Reparent(wreck.transform);
                moveEffects.allowSampling = false;
                moveEffects.ClearUnit();
            }
            
            // Trench
            GameObject trenchGO = null;
            Matrix4x4 trenchMatrix = Matrix4x4.identity;
            if(unit.trench != null) {
                // The trench's world matrix is captured before OnDeath runs, so the record keeps
                // the pose the trench had while the unit was alive.
                trenchMatrix = unit.trench.trenchC.transform.localToWorldMatrix;
                trenchGO = unit.trench.gameObject;
                
                unit.trench.OnDeath();
            }
            
            var dDataList = deathRig.effects;
            
            // Setting this to true only happens if we have a BlowUpDeath
            bool spawnWreckPrefab = false;
            
            // Apply death effects
            foreach(var dData in dDataList) {
                var der = wreck.AddComponent<Rigging.DeathEffectPlayer>();
                der.Init(platoon.commander, dData);

                // One blow-up effect is enough to set the flag; the loop still adds a player for
                // every effect.
                if(der.selectedEffect != null && der.selectedEffect.shouldBlowUp) {
                    spawnWreckPrefab = true;
                }
            }

            // The first hole root serves as the turret marker; when there are no hole roots the
            // record gets null.
            var turretMarker = holeRoots.Count > 0 ? holeRoots[0].transform : null;

            var unitWreckRecord = new UnitWreckRecord(
                platoon.camoParams, lvRig, wreck, wreck.transform, turretMarker, trenchGO != null ? trenchGO.transform : null, trenchMatrix, spawnWreckPrefab);
            
            WreckManager.active.unitWrecks.Add(unitWreckRecord);
        }
        #endregion
    }
}
