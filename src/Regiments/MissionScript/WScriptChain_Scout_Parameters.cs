/*
 * Asset that configures the scout script: the label prefab for Blue platoons, the VP per scouted
 * platoon, how many platoons score, and the identification time multiplier (2 by default).
 */
#region

using meldefen.Regiments.GameModes;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[CreateAssetMenu(menuName = "Gameplay/Scripts/Op_ScoutScript")]
public class WScriptChain_Scout_Parameters : ScriptChainParametersBase {
    public GameObject pltLabelScoutPrefab;
    public int vpPerPlt = 5;
    public int scoutLimit = 20;
    public float idTimeMult = 2f;

    public override ScriptChainBase MakeScriptChain() {
        return new WScriptChain_Scout(WarfareInitNexus.active, this);
    }
}
}
