/*
 * Builds the wreck for a static unit when it dies and registers it with the wreck manager. The
 * wreck model and its dead turret markers come from the manager. Any trench the unit had is
 * captured and handed over before the unit lets go of it. One death effect player is attached per
 * rig effect. A static wreck record ties together the wreck, its first turret and the trench.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Units.Rigging;
namespace meldefen.Regiments.Units
{
    public class UnitStaticDeathController : UnitDeathControllerBase
    {
        protected override void MakeDeadInstance()
        {
            // A direct cast, so a rig that is not a UnitStaticMPSVisualRig throws here.
            var staticRig = (UnitStaticMPSVisualRig)visualRig;

            List<ModelPartMarker> deadTurrets;
            var instance = WreckManager.active.MakeUnitWreck(unit, staticRig, platoon.camoParams, out deadTurrets);

            GameObject trenchGo = null;
            Matrix4x4 trenchmatrix = Matrix4x4.identity;
            if (unit.trench != null)
            {
                // The trench matrix and object are read before OnDeath, because UnitTrench.OnDeath
                // clears its trenchC reference.
                trenchmatrix = unit.trench.trenchC.transform.localToWorldMatrix;
                trenchGo = unit.trench.gameObject;
                // OnDeath keeps a shown trench alive under a dead trench draw controller, so the
                // record below can point at it.
                unit.trench.OnDeath();

            }

            foreach (var effectData in deathRig.effects)
            {
                instance.AddComponent<DeathEffectPlayer>().Init(platoon.commander, effectData, null);
            }

            // Only the first dead turret is stored in the record; it is null when there is none.
            Transform turretT = deadTurrets.Count > 0 ? deadTurrets[0].transform : null;
            Transform trenchT = trenchGo != null ? trenchGo.transform : null;

            var record = new StaticWreckRecord(platoon.camoParams, staticRig, instance, instance.transform, turretT, trenchT, trenchmatrix);
            WreckManager.active.staticWrecks.Add(record);
        }
    }
}
