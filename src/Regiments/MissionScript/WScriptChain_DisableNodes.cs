/*
 * Deactivates every node zone linked to one chosen OpSpecialPA, then forces the zone manager to
 * recompute connectivity.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using System.Linq;

namespace meldefen.Regiments.MissionScript
{
    public class WScriptChain_DisableNodes : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_DisableNodes_Parameters parameters;
        private OpSpecialPA mpa;
        #endregion
        #region Constructors
        public WScriptChain_DisableNodes( WarfareInitNexus nexus, WScriptChain_DisableNodes_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;

            // First throws if no OpSpecialPA in the scene has a paIndex equal to wfSpecialPAIndex.
            // If several match, the first one found is used.
            this.mpa = GameObject.FindObjectsOfType<OpSpecialPA>().First( spa => spa.paIndex == parameters.wfSpecialPAIndex );
        }
        #endregion
        #region Public_Methods
        public override void Activate()
        {
            foreach( var node in mpa.GetLinkedNodes( nexus.zoneManager.allNodeZones ) )
            {
                node.gameObject.SetActive( false );
            }
            // Connectivity is recomputed after all the nodes are deactivated, so one update covers
            // the whole batch.
            WarfareGMZoneManager.active.ForceUpdateConnectivity();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
    }
}
