/*
 * Fills one task-force entry of the regiment manager from a phase save. Init clears the item and
 * records tfID. When tfID indexes an entry of the player's bought task forces, it resolves that
 * entry's parameters by GUID and builds the platoon and tactical-aid buttons. An index past that
 * list leaves the item cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using Sirenix.Serialization;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GameModes;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class RegManagerMainTaskForceItem : RegManagerTFItemBase
	{
    public virtual void Init(PhaseSaveState phaseSave, int tfID)
    {
      Clear();

      if(phaseSave.playerSave.boughtTFs.Count > tfID)
        tfParams = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[tfID]);

      this.tfID = tfID;
    	if(phaseSave.playerSave.boughtTFs.Count > tfID)
      	SetItems(phaseSave, tfID);
    } //Init()

    protected virtual void SetItems(PhaseSaveState phaseSave, int tfID)
    {

      // Resolves the parameters from the GUID again instead of using tfParams. It needs tfID to be
      // inside boughtTFs, which Init checks first.
      TaskForceParameters tfp = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[tfID]);

      CreatePlatoonButtons(phaseSave, tfID);

      CreateTacAidButtons(tfp);
    } //SetItems()
	}
}
