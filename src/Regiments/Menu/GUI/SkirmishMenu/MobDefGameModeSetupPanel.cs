/*
 * Builds the MobDef setup panel: one Blue player slot with a preset defender force beside it, and
 * a preset attacker force with a difficulty choice on the Red side. The force options index into
 * the allowed-force lists of the MobDefGameModeSetupParser on the same GameObject, and the parser
 * later reads the same indices back. When the player's coalition changes, the force choices move
 * so that the defender matches it and the attacker opposes it.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.SceneManagement;
    using System.Collections.Generic;
    using UnityEngine;

    public class MobDefGameModeSetupPanel : GameModeSetupPanelBase
    {
        [SerializeField]
        private Transform blueParent;
        [SerializeField]
        private Transform redParent;
        private MobDefGameModeSetupParser gmParser;

        protected override List<int> GetVPLimits()
        {
            // These four values are offered as the VP limit choices for this mode.
            return new List<int> { 700, 900, 1200, 1500 };
        }

        protected override void Awake()
        {
            base.Awake();
            this.optionsParent.ClearChildren();
            base.CreateCommonOptions();
            this.blueParent.ClearChildren();
            this.redParent.ClearChildren();
            // The parser is fetched before the options are built, since the options take their
            // choices from its lists.
            this.gmParser = base.GetComponent<MobDefGameModeSetupParser>();
            // The default is the first attacker whose coalition is not Unrestricted.
            this.attackerOptions = base.CreatePresetForceOptions(this.redParent, "LS_GM_Attacker", this.gmParser.attackerForces, this.gmParser.attackerForces.FindIndex(f => f.coalition != eCoalitions.Unrestricted));
            this.diffOptions = base.CreateDifficultyOptions(this.redParent);
            base.allSlots = new List<CmdrSlot>();
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 1, eCommanderSlotType.Player, eCoalitions.NATO));
            this.staticDefOptions = base.CreatePresetForceOptions(this.blueParent, "LS_GM_Defender", this.gmParser.defenderForces, 0);
            base.JerkOptions();
        }

        protected override void SlotValueChangeHandler(CmdrSlot slot)
        {
            if (slot.slotType == eCommanderSlotType.Player)
            {
                // Both lookups index the freshly filtered allowed lists, which match the option
                // positions.
                PresetForceSetup defSetup = this.gmParser.defenderForces[this.staticDefOptions.GetIndex()];
                PresetForceSetup atkSetup = this.gmParser.attackerForces[this.attackerOptions.GetIndex()];
                eCoalitions plrCoal = slot.coalition;
                // An Unrestricted player leaves both force choices untouched.
                if (plrCoal != eCoalitions.Unrestricted)
                {
                    if (plrCoal != defSetup.coalition)
                    {
                        // Example: the player switches to WARPAC while the defender is NATO, so
                        // the first WARPAC defender is chosen. If none exists, the defender stays.
                        int defIndex = this.gmParser.defenderForces.FindIndex(f => f.coalition == plrCoal);
                        if (defIndex >= 0)
                        {
                            this.staticDefOptions.SetIndex(defIndex);
                        }
                    }
                    if (plrCoal == atkSetup.coalition)
                    {
                        // If the attacker shares the player's coalition, the first attacker from
                        // any other coalition is chosen instead.
                        int atkIndex = this.gmParser.attackerForces.FindIndex(f => f.coalition != plrCoal);
                        this.attackerOptions.SetIndex(atkIndex);
                    }
                }
            }
            base.SlotValueChangeHandler(slot);
        }

        protected virtual CmdrSlot CreateSlotItem(eSides side, int id, eCommanderSlotType slotVal, eCoalitions coalition)
        {
            Transform parent = (side == eSides.Red) ? this.redParent : this.blueParent;
            return base.CreateSlotItem(side, id, slotVal, coalition, parent);
        }

        /// <summary>
        /// The map choice changes nothing in this mode.
        /// </summary>
        protected override void MapChangeHandler(MapDescriptor mapDesc)
        {
        }

        public OptionsController attackerOptions { get; protected set; }

        public OptionsController staticDefOptions { get; protected set; }

        public OptionsController diffOptions { get; protected set; }
    }
}
