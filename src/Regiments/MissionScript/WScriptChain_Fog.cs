/*
 * On activation, spawns a random number of fog clusters over the map's play bounds scaled by 0.75.
 */
using meldefen.Math3d;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GameModes.EventCards;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class WScriptChain_Fog : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_Fog_Parameters parameters;
        #endregion
        #region Constructors

        public WScriptChain_Fog( WarfareInitNexus nexus, WScriptChain_Fog_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
        }
        #endregion
        #region Public_Methods
        public override void Activate()
        {
            // The clusters use the play bounds scaled by 0.75 as their area.
            var area = MapInfo.active.playBounds.Scale( 0.75f );

            // The cluster count is drawn from clusterNumber through randomInclCeil on each
            // activation. The prefab, visRadius and visMod are passed through unchanged.
            BadWeatherEventCardParameters.SpawnFogClusters( area, 100, parameters.clusterNumber.randomInclCeil, parameters.fogCluster, parameters.visRadius, parameters.visMod );
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
    }
}
