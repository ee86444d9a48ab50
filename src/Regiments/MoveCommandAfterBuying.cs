/*
 * A move issued to a newly bought platoon that announces its arrival when the move completes
 * normally.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    public class MoveCommandAfterBuying : MoveCommand
    {
        /// <summary>
        /// Always pathfinds with TerrainAware mode instead of the default Direct.
        /// </summary>
        public MoveCommandAfterBuying(Vector3 point) : base(point, new MoveCommandParameters(){pfMode = ePathfindingMode.TerrainAware}) { }

        public override void OnFinishExecution()
        {
            base.OnFinishExecution();
            // Runs only on normal completion, not on abort. The voice report always plays, while
            // the game log message is added only for the player's own platoons.
            VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Bought, platoon.commander, platoon.voiceNationality);
            if(platoon.isPlayerPlatoon)
                GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.Arrived, platoon.parameters.displayName, platoon.side, platoon.positionXZ));
        }
    }
}
