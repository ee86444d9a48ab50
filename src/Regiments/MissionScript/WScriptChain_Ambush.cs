/*
 * Gives an ambush affect with infinite duration to each platoon of one configured side that
 * finishes spawning, except helicopters, artillery and companies. Activate subscribes the handler
 * to the platoon-spawned event and OnDestroy unsubscribes it. Only platoons that finish spawning
 * between those two calls are affected.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.MissionScript
{
    public class WScriptChain_Ambush : ScriptChainBase
    {
        private WarfareInitNexus nexus;
        private WScriptChain_Ambush_Parameters parameters;

        public WScriptChain_Ambush( WarfareInitNexus nexus, WScriptChain_Ambush_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
        }

        #region Public_Methods
        public override void Activate()
        {
            PlatoonEvents.PlatoonFullSpawned += PlatoonSpawnedHandler;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            PlatoonEvents.PlatoonFullSpawned -= PlatoonSpawnedHandler;
        }
        #endregion
        #region Protected_Methods
        protected void PlatoonSpawnedHandler( PlatoonCore platoon )
        {
            if( platoon.side != parameters.affectedSide )
                return;

            // Helicopter, artillery and company platoons are skipped, even on the affected side.
            if( platoon.parameters.isHelicopter ||
                platoon.parameters.isArtillery ||
                platoon.parameters.isCompany )
                return;

            // float.PositiveInfinity is passed as the duration, so no finite time limit is given.
            platoon.modifiers.EnableAffect( eAffectType.Affect_Ambush, float.PositiveInfinity );
        }
        #endregion
    }
}
