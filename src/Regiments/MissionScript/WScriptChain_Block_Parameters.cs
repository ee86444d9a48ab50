/*
 * Asset for the block operation, holding evac group records and the prefab that carries the MPA.
 * It is turned into a WScriptChain_Block with the active nexus.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.MissionScript
{
    [CreateAssetMenu( menuName = "Gameplay/Scripts/Op_Block" )]
    public class WScriptChain_Block_Parameters : ScriptChainParametersBase
    {
        #region Public_Fields
        [System.Serializable]
        public class EvacGroupRecord
        {
            public bool spawnEntrenched = false;
            public List<PlatoonParameters> extraPltsToInclude;
            public SpawnList spawnList;
            /// <summary>
            /// Defaults are 0 to 0 for spawn time, 5 to 7 for evac time and 200 for groupPrice.
            /// </summary>
            public FloatRange spawnTimeRange = new FloatRange( 0, 0 );
            public FloatRange evacTimeRange = new FloatRange( 5, 7 );
            public float groupPrice = 200;
        }

        public List<EvacGroupRecord> evacGroups;
        public GameObject mpaPrefab;
        #endregion
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_Block( GameModes.WarfareInitNexus.active, this );
        }
        #endregion
    }
}
