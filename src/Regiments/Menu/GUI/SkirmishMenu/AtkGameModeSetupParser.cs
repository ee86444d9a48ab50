/*
 * Turns the state of the attack setup panel on the same object into an AtkGameModeSetup. The setup
 * holds the chosen defender and reserve presets, the blue side's commander setups, the time limit,
 * difficulty and victory point limit. Income parameters are picked per slot type.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Settings;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class AtkGameModeSetupParser : GameModeSetupParserBase
	{
		public IncomeParameters playerIncome;
		public IncomeParameters aiEasyIncome;
		public IncomeParameters aiMedIncome;
		public IncomeParameters aiHardIncome;

		public AtkParameters gmParams;

		/// <summary>
		/// Both lists are filtered anew on each access, and the panel's option indices point into
		/// these filtered lists. For example, if the second of three entries is disallowed, index 1
		/// means the third entry.
		/// </summary>
		public List<PresetForceSetup> caForces => gmParams.caForces.Where( f => f.isAllowed).ToList();
		public List<PresetForceSetup> staticDefForces => gmParams.staticDefForces.Where( f => f.isAllowed).ToList();

		public override GameModeSetup GetGMSetup()
		{
			return GetSetup();
		}

		protected AtkGameModeSetup GetSetup()
		{
			var panel = (AtkGameModeSetupPanel)GetPanel();
			// Only blue slots become commander setups.
			var slots = panel.allSlots.Where( s => s.side == eSides.Blue).ToList();
			var cmdrSetups = GetSetupsFromSlots(slots);

			var defOL = staticDefForces[panel.defenderOptions.GetIndex()];
			var crcOL = caForces[panel.counterAtkOptions.GetIndex()];
			var diff = panel.diffOptions.GetIndex();
			var timeLimit = panel.timeLimit;

			// The difficulty index is cast directly, so the difficulty options must follow the
			// eModeDifficulty order.
			var setup = new AtkGameModeSetup(defOL, crcOL, cmdrSetups, timeLimit, (eModeDifficulty)diff);
			setup.vpLimit = panel.vpLimit;
			return setup;
		}

		protected override GameModeSetupPanelBase GetPanel()
		{
			return GetComponent<AtkGameModeSetupPanel>();
		}

		protected override IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot)
		{
			switch(slot.slotType)
			{
			case eCommanderSlotType.Player:
				return playerIncome;
			case eCommanderSlotType.AI_Easy:
				return aiEasyIncome;
			case eCommanderSlotType.AI_Medium:
				return aiMedIncome;
			case eCommanderSlotType.AI_Hard:
				return aiHardIncome;
			// Any other slot type, such as Closed, throws.
			default:
				throw new Exception("Invalid Slot");
			}
		}
	}

}
