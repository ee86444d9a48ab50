/*
 * Asset that holds the convoy parameters. MakeScriptChain builds a new WScriptChain_Convoy around
 * the active WarfareInitNexus and this asset.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    [CreateAssetMenu( menuName = "Gameplay/Scripts/Op_ConvoyScript" )]
    public class WScriptChain_Convoy_Parameters : ScriptChainParametersBase
    {
        #region Public_Fields
        /// <summary>
        /// Passed to WarfareConvoyManager.Init in the convoy chain's Activate.
        /// </summary>
        public ConvoyParameters convoyParams;
        #endregion
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_Convoy( WarfareInitNexus.active, this );
        }
        #endregion
    }
}
