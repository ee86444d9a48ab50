/*
 * Fills the Warfare post-battle panel when the session ends. It blanks the inherited time text and
 * shows VPBank.BlueVPs, the difficulty sprite and the operation name. It then builds a stage,
 * phase and time line from the game mode setup, and shows the count of node zones held by the
 * active player's side.
 */
using meldefen.Regiments;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.Zones;
using meldefen.Localization;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class PostBattleInfo_Warfare : PostBattleInfoBase
    {
        [Space( 5f )]
        public L10NTextReplacer opNameText;
        public Image diffLevel;
        public L10NTextReplacer phaseText;
        public TextMeshProUGUI blueVPText;
        public TextMeshProUGUI objsCappedText;

        protected override void OnGameFinished( eSessionEndType endType )
        {
            base.OnGameFinished( endType );

            timeText.text = "";

            blueVPText.text = VPBank.active.BlueVPs.ToString();

            // The cast throws unless the active game mode is a WarfareGameMode.
            WarfareGameMode gameMode = (WarfareGameMode)GameController.active.gameMode;
            var campDesc = gameMode.gmSetup.campDesc;
            var phase = gameMode.gmSetup.phaseDesc;

            diffLevel.sprite = GlobalIcons.active.GetDifficultySprite( gameMode.gmSetup.difficulty );

            opNameText.SetID( campDesc.operationNameLocID );

            // phaseID is shown one-based. For example, stageID 2 and phaseID 0 give the stage
            // label, 2, the phase label and 1, joined by the given separators, followed by the
            // phase's time string.
            phaseText.SetID( "LS_WFStage", " ", gameMode.gmSetup.stageID.ToString(), " - ", "LS_WFPhase", " ", ( gameMode.gmSetup.phaseID + 1 ).ToString(), " - ", phase.timeString );

            objsCappedText.text = gameMode.GetComponent<WarfareGMZoneManager>().allNodeZones.Where( o => o.core.allegiance.BelongsTo( GameQueries.activePlayer.side ) ).Count().ToString();
        }
    }
}
