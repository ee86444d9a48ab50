/*
 * On activation, adds a WScriptChain_MaintainVPs_Controller to the nexus object. It initialises
 * the controller with the nexus and the minimum number of VP locations to keep.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class WScriptChain_MaintainVPs : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_MaintainVPs_Parameters parameters;
        #endregion
        
        #region Constructors

        public WScriptChain_MaintainVPs( WarfareInitNexus nexus, WScriptChain_MaintainVPs_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
        }
        #endregion
        #region Public_Methods
        public override void Activate()
        {
            // The controller is a component on the nexus object, and this chain keeps no reference
            // to it.
            nexus.gameObject.AddComponent<WScriptChain_MaintainVPs_Controller>().Init( nexus, parameters.minVPLocationsToKeep );
        }
        #endregion
    }
}
