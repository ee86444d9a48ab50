/*
 * Has each platoon passed to IssueCommand issue artillery attack orders at the 'to' point's world
 * position, repeated orderQueue times.
 */
#region

using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Platoons;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[RequireComponent(typeof(FromToPointArray))]
public class FireArtyPlatoonScriptEvent : SpawnPlatoonScriptEvent {
    /// <summary>
    /// Number of orders issued per platoon; zero or a negative value issues none.
    /// </summary>
    public int orderQueue = 1;

    protected override void IssueCommand(PlatoonCore platoon) {
        for(var i = 0; i < orderQueue; i++) {
            new ArtilleryAttackOrder(platoon, parray.to.worldPos, true).Issue();
        }
    }
}
}
