/*
 * Spawns a platoon the way the base event does, then damages it by damageAmount 0.1 seconds later
 * from a coroutine.
 */
#region

using System.Collections;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Platoons;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[RequireComponent(typeof(FromToPointArray))]
public class SpawnDamagedPlatoonScriptEvent : SpawnPlatoonScriptEvent {
    public float damageAmount;

    protected override PlatoonCore SpawnPlatoon(PlatoonConstructionData pcd) {
        var plt = base.SpawnPlatoon(pcd);
        StartCoroutine(DamageCoroutine(plt));

        return plt;
    }

    private IEnumerator DamageCoroutine(PlatoonCore platoon) {
        // The coroutine runs on this component, so deactivating or destroying this object within
        // that 0.1 seconds cancels the damage.
        yield return new WaitForSeconds(0.1f);

        platoon.health.ApplyDamage_DEBUG(damageAmount);
    }
}
}
