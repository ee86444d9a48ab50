/*
 * Builds the StatDef setup panel: one Blue player slot with a preset defender force, and a preset
 * attacker force with a difficulty choice on the Red side, with no VP limit options. The choices
 * are indices into the allowed-force lists of the StatDefGameModeSetupParser on the same
 * GameObject, which reads them back when the match starts. Changing the player's coalition moves
 * the defender to that coalition and the attacker away from it. When IS_DEMO is set, several
 * choices are fixed and the options are marked with hint objects.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.SceneManagement;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class StatDefGameModeSetupPanel : GameModeSetupPanelBase
    {
        [SerializeField]
        private Transform blueParent;
        [SerializeField]
        private Transform redParent;
        private StatDefGameModeSetupParser gmParser;
        public GameObject demoHint;
        public GameObject demoHint_NoText;

        protected override void Awake()
        {
            base.Awake();
            this.optionsParent.ClearChildren();
            base.CreateCommonOptions();
            this.blueParent.ClearChildren();
            this.redParent.ClearChildren();
            // The parser must be fetched before the force options, which list its allowed forces.
            this.gmParser = base.GetComponent<StatDefGameModeSetupParser>();
            // The default attacker is the first one whose coalition is not Unrestricted.
            this.attackerOptions = base.CreatePresetForceOptions(this.redParent, "LS_GM_Attacker", this.gmParser.attackerForces, this.gmParser.attackerForces.FindIndex(f => f.coalition != eCoalitions.Unrestricted));
            this.diffOptions = base.CreateDifficultyOptions(this.redParent);
            base.allSlots = new List<CmdrSlot>();
            // This is the only slot, so the player's coalition drives the force choices.
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 1, eCommanderSlotType.Player, eCoalitions.NATO));
            this.staticDefOptions = base.CreatePresetForceOptions(this.blueParent, "LS_GM_Defender", this.gmParser.defenderForces, 0);
            base.JerkOptions();
            if (GLOBALOVERRIDES.IS_DEMO)
            {
                // The presets are fixed positions in the option lists, and the attacker and
                // defender indices refer to the filtered allowed lists. Each hint object becomes a
                // child of its option.
                base.timeLimitOptions.SetIndex(0);
                this.attackerOptions.SetIndex(6);
                this.staticDefOptions.SetIndex(2);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint, base.timeLimitOptions.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.startingPointsOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.incomeOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.refitOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.taskForceOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, this.attackerOptions.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, this.diffOptions.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, this.staticDefOptions.transform);
            }
        }

        protected override void SlotValueChangeHandler(CmdrSlot slot)
        {
            if (slot.slotType == eCommanderSlotType.Player)
            {
                // The indices are positions in lists that are filtered afresh on each read.
                PresetForceSetup defSetup = this.gmParser.defenderForces[this.staticDefOptions.GetIndex()];
                PresetForceSetup atkSetup = this.gmParser.attackerForces[this.attackerOptions.GetIndex()];
                eCoalitions plrCoal = slot.coalition;
                // With Unrestricted, the player keeps whatever forces are chosen.
                if (plrCoal != eCoalitions.Unrestricted)
                {
                    if (plrCoal != defSetup.coalition)
                    {
                        // Example: the player picks NATO while the defender is WARPAC, so the
                        // first NATO defender is chosen. If there is none, the choice stays.
                        int defIndex = this.gmParser.defenderForces.FindIndex(f => f.coalition == plrCoal);
                        if (defIndex >= 0)
                        {
                            this.staticDefOptions.SetIndex(defIndex);
                        }
                    }
                    if (plrCoal == atkSetup.coalition)
                    {
                        // Example: the player and the attacker are both NATO, so the first
                        // non-NATO attacker is chosen.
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

        /// <summary>
        /// Returning false stops the base class from creating VP limit options, and the parser
        /// passes no vpLimit for this mode.
        /// </summary>
        protected override bool createVPLimits
        {
            get
            {
                return false;
            }
        }

        public OptionsController attackerOptions { get; protected set; }

        public OptionsController staticDefOptions { get; protected set; }

        public OptionsController diffOptions { get; protected set; }
    }
}
