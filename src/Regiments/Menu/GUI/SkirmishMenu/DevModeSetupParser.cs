/*
 * Turns the dev-mode panel into a DevGameModeSetup. Every open slot becomes a commander: the
 * Player slot gets a full player setup and each AI slot a dummy setup. Every slot gets the zero
 * income parameters.
 */
using System;
using UnityEngine;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class DevModeSetupParser : GameModeSetupParserBase
    {
        public override GameModeSetup GetGMSetup()
        {
            return GetSetup();
        }

        protected DevGameModeSetup GetSetup()
        {
            // Needs a DevModeSetupPanel on this same GameObject, found through GetPanel.
            var panel = (DevModeSetupPanel)GetPanel();

            return new DevGameModeSetup(
                GetSetupsFromSlots(panel.allSlots));
        }

        protected override GameModeSetupPanelBase GetPanel()
        {
            return GetComponent<DevModeSetupPanel>();
        }

        /// <summary>
        /// AI difficulty is ignored here, because all three AI types map to the same dummy setup.
        /// Closed never arrives, since GetSetupsFromSlots skips it.
        /// </summary>
        protected override CombinedCmdrSetup SlotToCommander(CmdrSlot slot)
        {
            switch (slot.slotType)
            {
                case eCommanderSlotType.Player:
                    return MakeSetup(playerSetupBase, slot);
                case eCommanderSlotType.AI_Easy:
                case eCommanderSlotType.AI_Medium:
                case eCommanderSlotType.AI_Hard:
                    return MakeDummySetup(slot);
                default:
                    throw new System.Exception("Invalid Slot");
            }
        }

        protected override IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot)
        {
            return zeroIncome;
        }

    }

}
