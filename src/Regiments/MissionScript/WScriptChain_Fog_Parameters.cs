/*
 * Asset that holds the fog cluster prefab, a cluster count range with a default of 10 to 15, and a
 * visibility radius and modifier with defaults of 90 and 4.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    [CreateAssetMenu( menuName = "Gameplay/Scripts/FogClusters" )]
    public class WScriptChain_Fog_Parameters : ScriptChainParametersBase
    {
        #region Public_Fields
        public GameObject fogCluster;
        public IntRange clusterNumber = new IntRange( 10, 15 );
        public float visRadius = 90;
        public float visMod = 4;
        #endregion
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_Fog( GameModes.WarfareInitNexus.active, this );
        }
        #endregion
    }
}
