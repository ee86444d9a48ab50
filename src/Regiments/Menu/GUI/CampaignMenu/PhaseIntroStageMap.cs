/*
 * Draws the campaign stage map for one phase. Each stage pip is set up from the save slot and the
 * phase save. Each connector record is then stretched between the pips at its two stage indexes
 * and tinted by how it relates to the current stage. The "next stage" label appears only when the
 * current stage save reports the exit to the following stage as open, judged with the current
 * stage descriptor's VPsAsExit.
 */
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.SaveStates;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class PhaseIntroStageMap : MonoBehaviour
    {
        /* custom class & structs */
        [Serializable]
        public class ConnectionRecord
        {
            /// <summary>
            /// Indexes into stagePoints for the line's start and end pips, set in the inspector.
            /// </summary>
            public int fromStage;
            public int toStage;
            public UILineConnector_Reg connector;
        }

        /* unity inspector vars */
        public Color colorActive;
        public Color colorAvailable;
        public Color colorUnavailable;
        public GameObject nextStageLabel;
        public List<StagePip> stagePoints;
        public List<ConnectionRecord> connectors;

        /* operational functions */
        public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave)
        {
            // set stage labels
            var currentStage = GUIDManager.GuidToSO<Regiments.GameModes.WarfareStageDescriptor>(phaseSave.stageSave.stageDescGUID);
            var nextStageLabelActive = phaseSave.stageSave.IsExitAvailable(phaseSave.stageID, phaseSave.stageID + 1, currentStage.VPsAsExit);
            this.nextStageLabel.SetActiveLazy(nextStageLabelActive);

            // init nodes
            var stages = slotRecord.campDesc.stages;
            var stageCount = stages.Count;
            // Loops over the campaign's stage count, not stagePoints.Count, so stagePoints must
            // hold at least one pip per campaign stage.
            for (int i = 0; i < stageCount; i++)
            {
                var stagePip = this.stagePoints[i];
                stagePip.Init(slotRecord, phaseSave, i);
            }

            // Init Connections
            for (int i = 0; i < this.connectors.Count; i++)
            {
                var connRec = connectors[i];
                var fromStagePip = this.stagePoints[connRec.fromStage];
                var toStagePip = this.stagePoints[connRec.toStage];
                // Endpoints are set before the range check, so every connector is positioned even
                // when its colour and thickness are left unchanged below.
                connRec.connector.SetTransforms(new RectTransform[] { fromStagePip.connectionTr, toStagePip.connectionTr });
                // Connectors whose toStage exceeds the campaign's stage count keep whatever colour
                // and thickness they already had.
                if (connRec.toStage <= stageCount)
                {
                    // Example at stageID 2: connectors 0→1 and 1→2 get the unavailable colour at
                    // thickness 80, 2→3 takes the next branch, and 3→4 falls through to the plain
                    // available colour.
                    if (phaseSave.stageID >= connRec.toStage)
                    {// line leads to a passed stage
                        connRec.connector.lr.color = this.colorUnavailable;
                        connRec.connector.lr.LineThickness = 80;
                    }
                    else if (phaseSave.stageID == connRec.fromStage)
                    {// line from current to next stage
                        // This line gets the active colour only once the current stage save allows
                        // leaving toward toStage; until then it shows as merely available.
                        var isExitAvailable = phaseSave.stageSave.IsExitAvailable(connRec.fromStage, connRec.toStage, currentStage.VPsAsExit);
                        connRec.connector.lr.color = isExitAvailable ? this.colorActive : this.colorAvailable;
                        connRec.connector.lr.LineThickness = 64;
                    }
                    else
                    {
                        connRec.connector.lr.color = this.colorAvailable;
                        connRec.connector.lr.LineThickness = 64;
                    }
                }
            }
        }
    }
}
