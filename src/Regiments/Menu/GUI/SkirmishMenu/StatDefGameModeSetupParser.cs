/*
 * Turns the StatDef panel's choices into a StatDefGameModeSetup. Blue slots become commander
 * setups, while the defender and attacker are preset forces picked by option index from the
 * allowed lists. No VP limit is passed.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.Commanders;
    using meldefen.Regiments.GameModes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class StatDefGameModeSetupParser : GameModeSetupParserBase
    {
        public IncomeParameters playerIncome;
        public StatDefParameters gmParams;

        /// <summary>
        /// The list is rebuilt on every read, keeping only allowed forces. The panel's option
        /// indices are positions in this filtered list.
        /// </summary>
        public List<PresetForceSetup> attackerForces =>
            (from f in this.gmParams.attackerForces
             where f.isAllowed
             select f).ToList<PresetForceSetup>();

        public List<PresetForceSetup> defenderForces =>
            (from f in this.gmParams.defenderForces
             where f.isAllowed
             select f).ToList<PresetForceSetup>();

        public override GameModeSetup GetGMSetup()
        {
            return this.GetSetup();
        }

        protected StatDefGameModeSetup GetSetup()
        {
            // The cast assumes a StatDefGameModeSetupPanel on the same GameObject.
            StatDefGameModeSetupPanel panel = (StatDefGameModeSetupPanel) this.GetPanel();
            // Red is filled by the preset attacker, so only Blue slots are converted.
            List<CmdrSlot> blueSlots = (from s in panel.allSlots
                                 where s.side == eSides.Blue
                                 select s).ToList<CmdrSlot>();
            List<CombinedCmdrSetup> setups = base.GetSetupsFromSlots(blueSlots);
            PresetForceSetup staticDef = this.defenderForces[panel.staticDefOptions.GetIndex()];
            PresetForceSetup force = this.attackerForces[panel.attackerOptions.GetIndex()];
            // The cast needs the difficulty options to be in eModeDifficulty order.
            eModeDifficulty difficulty = (eModeDifficulty) panel.diffOptions.GetIndex();
            int timeLimit = panel.timeLimit;
            return new StatDefGameModeSetup(staticDef, force, setups, timeLimit, difficulty);
        }

        protected override GameModeSetupPanelBase GetPanel()
        {
            return base.GetComponent<StatDefGameModeSetupPanel>();
        }

        protected override IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot)
        {
            // Only the player has income parameters, and any other slot type throws.
            if (slot.slotType == eCommanderSlotType.Player)
            {
                return this.playerIncome;
            }
            throw new Exception("Invalid Slot");
        }
    }
}
