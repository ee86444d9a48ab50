/*
 * When IssueCommand runs for a platoon and the trench state is None, it queues an attack-move to a
 * random position in the 'to' points.
 */
#region

using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Platoons;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[RequireComponent(typeof(FromToPointArray))]
public class AttackMoveScriptEvent : SpawnPlatoonScriptEvent {
    protected override void IssueCommand(PlatoonCore platoon) {
        if(trenchState == eTrenchState.None) {
            platoon.ai.AddCommand(new AttackMoveCommand(parray.to.rndWorldPos));
        }
    }
}
}
