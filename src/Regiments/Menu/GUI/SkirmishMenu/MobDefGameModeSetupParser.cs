/*
 * Turns the MobDef panel's choices into a MobDefGameModeSetup. Only Blue slots become commander
 * setups. The defender and attacker are preset forces picked by index from the allowed lists, and
 * the difficulty is the option index cast to eModeDifficulty.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.Commanders;
    using meldefen.Regiments.GameModes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MobDefGameModeSetupParser : GameModeSetupParserBase
    {
        public IncomeParameters playerIncome;
        public MobDefParameters gmParams;

        /// <summary>
        /// A new filtered list is built on every read. The panel's option indices are positions in
        /// this list, not in gmParams.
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

        protected MobDefGameModeSetup GetSetup()
        {
            MobDefGameModeSetupPanel panel = (MobDefGameModeSetupPanel) this.GetPanel();
            // Red is represented by the preset attacker force, so Red slots are not converted.
            List<CmdrSlot> blueSlots = (from s in panel.allSlots
                                 where s.side == eSides.Blue
                                 select s).ToList<CmdrSlot>();
            List<CombinedCmdrSetup> setups = base.GetSetupsFromSlots(blueSlots);
            PresetForceSetup staticDef = this.defenderForces[panel.staticDefOptions.GetIndex()];
            PresetForceSetup force = this.attackerForces[panel.attackerOptions.GetIndex()];
            // The difficulty options must be ordered like the eModeDifficulty values for this cast
            // to work.
            eModeDifficulty difficulty = (eModeDifficulty) panel.diffOptions.GetIndex();
            int timeLimit = panel.timeLimit;
            return new MobDefGameModeSetup(staticDef, force, setups, timeLimit, difficulty) { vpLimit = panel.vpLimit };
        }

        protected override GameModeSetupPanelBase GetPanel()
        {
            return base.GetComponent<MobDefGameModeSetupPanel>();
        }

        protected override IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot)
        {
            // Only the player slot has income parameters, and any other slot type throws.
            if (slot.slotType == eCommanderSlotType.Player)
            {
                return this.playerIncome;
            }
            throw new Exception("Invalid Slot");
        }
    }
}
