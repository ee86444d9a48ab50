/*
 * Asset for the chem incident chain. It holds a TacAid, the MPA prefab, the siren clip and volume,
 * and a debug flag that cuts the main wait to 5.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.TacAids;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    [CreateAssetMenu( menuName = "Gameplay/Scripts/Op_ChemIncident" )]
    public class WScriptChain_ChemIncident_Parameters : ScriptChainParametersBase
    {
        public TacAidParametersBase strikeTA;
        public GameObject mpaPrefab;
        public AudioClip alarmSirenClip;
        /// <summary>
        /// Range limits the inspector slider to 0 to 1. The value becomes the siren fader's
        /// volumeMod.
        /// </summary>
        [Range( 0, 1f )]
        public float alarmSirenVolume = 0.8f;
        public bool debug_SkipWaiting = false;
        #region Public_Methods
        public override ScriptChainBase MakeScriptChain()
        {
            return new WScriptChain_ChemIncident( GameModes.WarfareInitNexus.active, this );
        }
        #endregion
    }
}
