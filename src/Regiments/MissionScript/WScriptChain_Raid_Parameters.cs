/*
 * Asset that configures a raid: the label prefab attached to target platoons, the VP awarded per
 * removed unit (5 by default) and the target garrison's guid.
 */
#region

using meldefen.Regiments.GameModes;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[CreateAssetMenu(menuName = "Gameplay/Scripts/Op_RaidScript")]
public class WScriptChain_Raid_Parameters : ScriptChainParametersBase {
    public GameObject pltLabelTargetPrefab;
    public int vpPerUnit = 5;
    public string targetGarrisonGuid;

    public override ScriptChainBase MakeScriptChain() {
        return new WScriptChain_Raid(WarfareInitNexus.active, this);
    }
}
}
