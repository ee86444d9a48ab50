/*
 * A phase report entry holds the point totals of one finished phase. In the envelope it shows a
 * fixed header and an icon tinted by read state. In the full display it fills the VP and OP
 * columns. PostPhasePointReport is the plain serialized data it reads.
 */
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.Menu.GUI.CampaignMenu;

namespace meldefen.Regiments.GameModes
{
    [System.Serializable]
    public class PhaseReportOpLog : OpLogMessage
    {
        public PostPhasePointReport phaseRep;
        override public bool useMsgDisplay => true;

        override public void ApplyTo(OpLogEnvelope envelope)
        {
            base.ApplyTo(envelope);
            envelope.impBkg.enabled = false;
            envelope.header.text = LocalizationManager.GetString("LS_OpLogPhaseReport");
            envelope.icon.sprite = OpLogElements.active.opSprite;
            envelope.icon.color = isRead == true ? OpLogElements.active.colorRead : OpLogElements.active.colorUnread;
        }

        override public void ApplyTo(OpLogMessageDisplay msgDisplay)
        {
            // Calling true and then false leaves the report layout active, with the text and
            // author hidden; only the second call decides the result.
            msgDisplay.SwitchDisplay(true);
            msgDisplay.SwitchDisplay(false);

            msgDisplay.header.text = LocalizationManager.GetString("LS_OpLogPhaseReport");

            msgDisplay.vpCol1.text = $"+ {phaseRep.VPGained}";
            // The remaining VP figure comes from GetStageVPSum when the report is shown, not from
            // the report's stored VPLeft.
            int stageVPSum = RegimentManager.active.GetStageVPSum();
            // A decay line is added only when VPDecayed is positive; for example, 5 gives a second
            // line "-5".
            msgDisplay.vpCol2.text = LocalizationManager.GetString("LS_OpLogRemaining") + $"   {stageVPSum}" + (phaseRep.VPDecayed <= 0 ? "" : "\n" + $"-{phaseRep.VPDecayed}");
            msgDisplay.vpCol3.text = "";

            // The gain sums base, destruction and completion OP; for example, 10 + 4 + 6 shows "+
            // 20". Column three then lists each positive bonus on its own line.
            msgDisplay.opCol1.text = $"+ {phaseRep.OPGained + phaseRep.DestructionBonus + phaseRep.CompletionBonus}";
            msgDisplay.opCol2.text = LocalizationManager.GetString("LS_OpLogRemaining") + $"   {phaseRep.OPLeft}";
            msgDisplay.opCol3.text = "";
            if (phaseRep.DestructionBonus > 0)
            {
                msgDisplay.opCol3.text += LocalizationManager.GetString("LS_OpLog_OPKillGain") + $"  +{phaseRep.DestructionBonus}" + "\n";
            }
            if (phaseRep.CompletionBonus > 0)
            {
                msgDisplay.opCol3.text += LocalizationManager.GetString("LS_OpLog_StageDone") + $"  +{phaseRep.CompletionBonus}";
            }

            msgDisplay.image.sprite = OpLogManager.active.phaseRepSprite;
            msgDisplay.stageDoneLabel.SetActive(phaseRep.wasStageDone);
        }
    }

    [System.Serializable]
    public class PostPhasePointReport
    {
        public int VPGained;
        public int OPGained;
        public int VPLeft;
        public int OPLeft;
        public int VPDecayed;

        public int DestructionBonus;
        public int CompletionBonus;
        public bool wasStageDone;
    }
}
