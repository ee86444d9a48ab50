/*
 * Shows how many phases remain until the nearest time limit that is still running. Init first
 * resets the counter to a placeholder and empties the label. Among the limits that are active and
 * not elapsed, it picks the one with the fewest phasesLeft, and that limit's action type picks the
 * highlight color, the tooltip and the label. With no running limit, only the placeholder is set,
 * and the highlight and tooltip keep their earlier values.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.GameModes;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
  public class RegManagerPhaseCounter : MonoBehaviour
  {
    public L10NTextReplacer label;
    public L10NTextReplacer counter;
    public L10NTooltipReplacer tooltipRepl;
    public Image highLight;
    public Color compulsoryCol;
    public Color optionalCol;

    public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave, int phaseID)
    {
      counter.SetID(" --- ");
      label.text.text = "";

      List<TimeLimitSaveState> activeLimits = phaseSave.timeLimitSaves.Where(s => s.isActive && !s.isElapsed).ToList();
      if(activeLimits.Count > 0)
      {
        // MinBy from MoreLinq returns the single limit with the smallest phasesLeft.
        TimeLimitSaveState minimalTL = activeLimits.MinBy(s => s.phasesLeft);

        // FailIfNoExit and FailOperation count as compulsory. Every other type gets optionalCol.
        bool isCompulsory = minimalTL.actionType == OpTimeLimit.eActionType.FailIfNoExit 
                         || minimalTL.actionType == OpTimeLimit.eActionType.FailOperation;
        highLight.color = isCompulsory ? compulsoryCol : optionalCol;
        // An action type not listed here leaves the tooltip as it was.
        switch(minimalTL.actionType)
        {
          case OpTimeLimit.eActionType.FailIfNoExit:
            tooltipRepl.SetID("LS_PhaseLimit_Compulsory_Tooltip");
            break;
          case OpTimeLimit.eActionType.FailOperation:
            tooltipRepl.SetID("LS_PhaseLimit_Compulsory_Tooltip");
            break;
          case OpTimeLimit.eActionType.EndOperation:
            tooltipRepl.SetID("LS_PhaseLimit_EndOp_Tooltip");
            break;
          case OpTimeLimit.eActionType.NextStage:
            tooltipRepl.SetID("LS_PhaseLimit_Advance_Tooltip");
            break;
        }

        
        // Only NextStage counts toward a stage; every other type is labelled as counting toward
        // the end of the operation.
        label.SetID(minimalTL.actionType == OpTimeLimit.eActionType.NextStage ? "LS_PhasesTillStage" : "LS_PhasesTillEndOp");
        // The unit is singular only when phasesLeft is 1 (2 gives the plural ID), and it is
        // wrapped in a size-18 tag.
        counter.SetID(minimalTL.phasesLeft.ToString(), "  ", "<size=18>", minimalTL.phasesLeft == 1 ? "LS_WFPhase" : "LS_WFPhases_Count", "</size>");       
      }
    }
  }
}
