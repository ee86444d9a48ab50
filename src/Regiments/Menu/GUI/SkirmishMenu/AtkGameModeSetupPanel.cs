/*
 * Setup panel for the attack game mode. Awake builds the common options, a difficulty picker, and
 * two preset force pickers (defenders and reserves) from the lists of the AtkGameModeSetupParser
 * on the same object. It then adds four blue commander slots, with only the first set to Player.
 * When the player's slot changes, the defender and reserve picks are moved off the player's
 * coalition. A map change always shows the first two slots and hides the other two.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Commanders;
using meldefen.Localization;
using meldefen.Regiments.Settings;
using meldefen.Regiments.SceneManagement;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class AtkGameModeSetupPanel : GameModeSetupPanelBase
	{
		[SerializeField] private Transform blueParent;
		[SerializeField] private Transform redParent;

		AtkGameModeSetupParser gmParser;
		public OptionsController defenderOptions {get; protected set;}
		public OptionsController counterAtkOptions {get; protected set;}
		public OptionsController diffOptions {get; protected set;}

		protected override void Awake()
		{
			base.Awake();

			optionsParent.ClearChildren();
			CreateCommonOptions();

			blueParent.ClearChildren();
			redParent.ClearChildren();
			
			// The parser must be fetched before the force pickers are built, since they are filled
			// from its filtered lists.
			gmParser = GetComponent<AtkGameModeSetupParser>();

			diffOptions = CreateDifficultyOptions(optionsParent);
			
			defenderOptions = CreatePresetForceOptions(redParent, "LS_GM_Defender", gmParser.staticDefForces);
			counterAtkOptions = CreatePresetForceOptions(redParent, "LS_GM_Reserves", gmParser.caForces);

			allSlots = new List<CmdrSlot>();
			allSlots.Add( CreateSlotItem(eSides.Blue, 1, eCommanderSlotType.Player, eCoalitions.WARPAC));
			allSlots.Add( CreateSlotItem(eSides.Blue, 2, eCommanderSlotType.Closed, eCoalitions.WARPAC));
			allSlots.Add( CreateSlotItem(eSides.Blue, 3, eCommanderSlotType.Closed, eCoalitions.WARPAC));
			allSlots.Add( CreateSlotItem(eSides.Blue, 4, eCommanderSlotType.Closed, eCoalitions.WARPAC));

			JerkOptions();
		}

		protected virtual CmdrSlot CreateSlotItem(eSides side, int id, eCommanderSlotType slotVal, eCoalitions coalition)
		{
			// Red slots go under redParent and all others under blueParent.
			var parent = side == eSides.Red ? redParent : blueParent;
			return CreateSlotItem(side, id, slotVal, coalition, parent);
		}

		protected override void SlotValueChangeHandler(CmdrSlot slot)
		{
			// Only a Player slot can trigger re-picking the enemy forces.
			if (slot.slotType == eCommanderSlotType.Player)
			{
				var defOpt = gmParser.staticDefForces[defenderOptions.GetIndex()];
				var plrCoal = slot.coalition;
				// An Unrestricted coalition never forces a change. Otherwise both pickers jump to
				// the first entry whose coalition differs from the player's.
				if (plrCoal != eCoalitions.Unrestricted && plrCoal == defOpt.coalition)
				{
					var newDefIndex = gmParser.staticDefForces.FindIndex(f => f.coalition != plrCoal);
					defenderOptions.SetIndex(newDefIndex);
					var newCrcIndex = gmParser.caForces.FindIndex(f => f.coalition != plrCoal);
					counterAtkOptions.SetIndex(newCrcIndex);
				}
			}
			base.SlotValueChangeHandler(slot);
		}

		protected override void MapChangeHandler(MapDescriptor mapDesc)
		{
			// Slot visibility is fixed here and does not depend on the map passed in.
			for(int i = 0; i < 2; ++i)
				allSlots[i].gameObject.SetActive(true);
			for (int i = 2; i < 4; ++i)
				allSlots[i].gameObject.SetActive(false);
		}

	}
}
