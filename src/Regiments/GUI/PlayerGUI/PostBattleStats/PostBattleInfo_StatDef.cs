/*
 * Fills the StatDef post-battle panel when the session ends, on top of the skirmish base's name
 * and result lines. It shows the difficulty sprite from the game mode setup and a VP label worded
 * and coloured for the player's side. It also shows VPBank.BlueVPs and the number of objective
 * zones held by the defender.
 */
using meldefen.Regiments;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using meldefen.Localization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleInfo_StatDef : SkirmishPostBattleInfoBase
    {
        [Space( 5f )]
        public TextMeshProUGUI blueVPLabel;
        public TextMeshProUGUI blueVPText;
        public TextMeshProUGUI objsCappedText;

        public Image diffLevel;

        protected override void OnGameFinished( eSessionEndType endType )
        {
            base.OnGameFinished( endType );

            // The cast throws if the active game mode is not a StatDefGameMode, so this panel
            // works only in that mode.
            StatDefGameMode gMode = (StatDefGameMode)GameController.active.gameMode;

            diffLevel.sprite = GlobalIcons.active.GetDifficultySprite( gMode.gmSetup.difficulty );

            if( GameQueries.IsPlayerRed )
            {
                blueVPLabel.text = LocalizationManager.GetString( "LS_PostBattle_RedVP" );
                blueVPLabel.color = redColor;
            }
            else
            {
                blueVPLabel.text = LocalizationManager.GetString( "LS_PostBattle_BlueVP" );
                blueVPLabel.color = blueColor;
            }

            blueVPText.text = VPBank.active.BlueVPs.ToString();

            StatDefGameMode gameMode = (StatDefGameMode)GameController.active.gameMode;
            // Counts the objective zones whose allegiance belongs to the configured defender side;
            // for example, 3 held zones out of 5 gives "3".
            objsCappedText.text = gameMode.GetComponent<StatDefGMZoneManager>().objZones.Count( o => o.core.allegiance.BelongsTo( gameMode.gmSetup.defender ) ).ToString();
        }
    }
}
