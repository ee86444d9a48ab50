/*
 * Fires a preparatory barrage for one commander after a randomized delay: it picks a random
 * objective zone owned by the side opposite to its own and starts the configured tac aid instantly
 * near that zone's center.
 */
#region

using System.Linq;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Zones;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
public class PrepBarrageScriptEvent : SingleCmdrScriptEventBase {
    public FloatRange randomDelay = new FloatRange(0f, 10f);
    public FloatRange dispersion = new FloatRange(50f, 150f);

    public TacAidParametersBase tacAid;
    public bool hideTarget;

    protected override void Awake() {
        base.Awake();
        // Adds a random value (0 to 10 by default) plus 0.1 to the inspector delay, so with
        // non-negative ranges the delay is positive and the base class goes through its timer.
        delay += randomDelay.randomValue + 0.1f;
    }

    protected override void ExecuteScriptPayload() {
        var targetNodes = ZoneManager.active.objZones.Where(n => IsValidNode(n)).ToList();

        // With no enemy-held objective zone, nothing is fired.
        if(targetNodes.Count == 0) {
            return;
        }

        var targetNode = targetNodes.GetRandom();
        // Dispersion floor and ceil (50 and 150 by default) are passed to RandomizeCircular to
        // offset the target from the zone center.
        var taForTarget = tacAid.SpawnTacAid(targetNode.core.queries.centerWorld.RandomizeCircular(dispersion.floor, dispersion.ceil), commander);
        taForTarget.doInstant = true;
        taForTarget.hideTarget = hideTarget;
        taForTarget.StartTacAid();
    }

    private bool IsValidNode(ObjectiveZone zone) {
        var oppositeSide = DiplomacyUtils.GetOppositeSide(side);

        return zone.core.allegiance.BelongsTo(oppositeSide);
    }
}
}
