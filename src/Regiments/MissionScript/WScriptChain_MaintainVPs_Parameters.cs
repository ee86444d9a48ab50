/*
 * Asset that configures the maintain-VPs script; it builds a WScriptChain_MaintainVPs bound to the
 * active warfare nexus, and minVPLocationsToKeep defaults to 1.
 */
#region

using meldefen.Regiments.GameModes;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[CreateAssetMenu(menuName = "Gameplay/Scripts/Op_MaintainVPsScript")]
public class WScriptChain_MaintainVPs_Parameters : ScriptChainParametersBase {
    public int minVPLocationsToKeep = 1;

    public override ScriptChainBase MakeScriptChain() {
        return new WScriptChain_MaintainVPs(WarfareInitNexus.active, this);
    }
}
}
