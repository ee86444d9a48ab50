/*
 * Asset that holds the side the ambush chain affects. Each MakeScriptChain call builds a new
 * WScriptChain_Ambush with the active WarfareInitNexus.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{

    [CreateAssetMenu( menuName = "Gameplay/Scripts/Op_Ambush" )]
    public class WScriptChain_Ambush_Parameters : ScriptChainParametersBase
    {
        public eSides affectedSide;
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_Ambush( GameModes.WarfareInitNexus.active, this );
        }
        #endregion
    }
}
