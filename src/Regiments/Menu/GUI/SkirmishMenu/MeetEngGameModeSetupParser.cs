/*
 * Turns the meeting engagement panel's current choices into a MeetEngGameModeSetup. Every slot on
 * the panel is converted through the base class, and each slot's income comes from the
 * inspector-set parameters for its slot type.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.Commanders;
    using meldefen.Regiments.GameModes;
    using System;
    using System.Collections.Generic;

    public class MeetEngGameModeSetupParser : GameModeSetupParserBase
    {
        public IncomeParameters playerIncome;
        public IncomeParameters aiEasyIncome;
        public IncomeParameters aiMedIncome;
        public IncomeParameters aiHardIncome;

        public override GameModeSetup GetGMSetup()
        {
            return this.GetSetup();
        }

        protected MeetEngGameModeSetup GetSetup()
        {
            // The cast assumes this parser sits on the same GameObject as a
            // MeetEngGameModeSetupPanel.
            MeetEngGameModeSetupPanel panel = (MeetEngGameModeSetupPanel) this.GetPanel();
            List<CombinedCmdrSetup> setups = this.GetSetupsFromSlots(panel.allSlots);
            // includeStaticDef is true only for option 0 (LS_Yes). The zone switch index is mapped
            // to a multiplier by GetZoneSwitchMult.
            return new MeetEngGameModeSetup(setups, panel.timeLimit) { vpLimit = panel.vpLimit, includeStaticDef = panel.staticDefOption.GetIndex() == 0, zoneSwitchMult = this.GetZoneSwitchMult(panel.zoneSwitchOption.GetIndex()) };
        }

        protected override GameModeSetupPanelBase GetPanel()
        {
            return base.GetComponent<MeetEngGameModeSetupPanel>();
        }

        protected override IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot)
        {
            switch (slot.slotType)
            {
                case eCommanderSlotType.Player:
                    return this.playerIncome;

                case eCommanderSlotType.AI_Easy:
                    return this.aiEasyIncome;

                case eCommanderSlotType.AI_Medium:
                    return this.aiMedIncome;

                case eCommanderSlotType.AI_Hard:
                    return this.aiHardIncome;
            }
            // Any slot type other than Player or the three AI levels throws.
            throw new Exception("Invalid Slot");
        }

        protected float GetZoneSwitchMult(int index)
        {
            // The indices follow the panel's option order: 0 (None) gives 0, 1 (Slower) gives
            // 1.33, 2 (Standard) gives 1 and 3 (Faster) gives 0.66. Any other index throws
            // ArgumentException.
            switch (index)
            {
                case 0:
                    return 0f;

                case 1:
                    return 1.33f;

                case 2:
                    return 1f;

                case 3:
                    return 0.66f;
            }
            throw new ArgumentException();
        }
    }
}
