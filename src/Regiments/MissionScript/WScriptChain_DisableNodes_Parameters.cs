/*
 * Asset that holds the paIndex of the OpSpecialPA whose linked nodes WScriptChain_DisableNodes
 * deactivates. It builds that chain with the active nexus.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    [CreateAssetMenu( menuName = "Gameplay/Scripts/DisableNodes" )]
    public class WScriptChain_DisableNodes_Parameters : ScriptChainParametersBase
    {
        public int wfSpecialPAIndex;
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_DisableNodes( GameModes.WarfareInitNexus.active, this );
        }
        #endregion
    }
}
