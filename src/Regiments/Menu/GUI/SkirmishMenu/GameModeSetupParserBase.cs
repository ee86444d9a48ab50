/*
 * Base for turning a setup panel's state into a GameModeSetup. Each non-Closed slot becomes a
 * CombinedCmdrSetup, built from a clone of the player, AI or dummy parameter asset plus the slot's
 * side and force, income from the subclass, multipliers from the panel's common options and AI
 * difficulty from the slot type. Subclasses supply the panel, the income for each slot and the
 * final GameModeSetup. GetIncomeModifiers turns option indices into numbers and must follow the
 * label order in GameModeSetupPanelBase.CreateCommonOptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public abstract class GameModeSetupParserBase : MonoBehaviour
    {
        /// <summary>
        /// Templates: MakeSetup and MakeDummySetup pass a clone of one of these to each commander
        /// rather than the asset itself.
        /// </summary>
        public PlayerSetupParameters playerSetupBase;
        public AISetupParameters AISetupBase;
        public DummySetupParameters dummySetupBase;

        [UnityEngine.Space(5)]
        public IncomeParameters zeroIncome;

        public abstract GameModeSetup GetGMSetup();

        protected abstract GameModeSetupPanelBase GetPanel();

        protected abstract IncomeParameters GetIncomeParametersForSlot(CmdrSlot slot);

        /// <summary>
        /// Keeps the slot order. Closed slots, including disabled ones, are left out, so the result
        /// may be empty.
        /// </summary>
        protected virtual List<CombinedCmdrSetup> GetSetupsFromSlots(List<CmdrSlot> slots)
        {
            var setupsList = new List<CombinedCmdrSetup>();
            for (int i = 0; i < slots.Count; i++)
            {
                var slot = slots[i];
                if (slot.slotType == eCommanderSlotType.Closed) { continue; }
                var setup = SlotToCommander(slot);
                setupsList.Add(setup);
            }
            return setupsList;
        }

        protected virtual CombinedCmdrSetup SlotToCommander(CmdrSlot slot)
        {
            switch (slot.slotType)
            {
                case eCommanderSlotType.Player:
                    return MakeSetup(playerSetupBase, slot);

                case eCommanderSlotType.AI_Easy:
                    // AI commanders get a name suffix: a space plus the Parentheses form of the
                    // difficulty label ID.
                    return MakeSetup(AISetupBase, slot, " " + "LS_Slot_AI_Easy".Parentheses());
                case eCommanderSlotType.AI_Medium:
                    return MakeSetup(AISetupBase, slot, " " + "LS_Slot_AI_Medium".Parentheses());
                case eCommanderSlotType.AI_Hard:
                    return MakeSetup(AISetupBase, slot, " " + "LS_Slot_AI_Hard".Parentheses());

                default:
                    // Closed never arrives here from GetSetupsFromSlots.
                    throw new Exception("Invalid Slot");
            }
        }

        protected virtual CombinedCmdrSetup MakeSetup(CommanderSetupParametersBase setupBase, CmdrSlot slot, string additionalID = null)
        {
            // A null forceSetup means the Random entry was chosen, so one of the coalition's valid
            // forces is picked at random on each call.
            var force = slot.forceSetup == null ? slot.validForces.GetRandom() : slot.forceSetup;
            // Clones the template so each commander gets its own parameter object.
            var paras = UnityEngine.Object.Instantiate(setupBase);

            IncomeParameters income = GetIncomeParametersForSlot(slot);

            var mods = GetIncomeModifiers(GetPanel());

            var AIDiffMods = GetAIDiffModsForSlot(slot);

            // A null or empty additionalID becomes an empty name, as it does for the Player.
            string name = String.IsNullOrEmpty(additionalID) ? "" : additionalID;
            return new CombinedCmdrSetup(paras, slot.side, force, income, mods, AIDiffMods, name);
        }

        /// <summary>
        /// Dummy commanders get the zero income and the slot index as text for the final argument.
        /// The slot's forceSetup is passed as it is, with no random pick when it is null.
        /// </summary>
        protected virtual CombinedCmdrSetup MakeDummySetup(CmdrSlot slot)
        {
            return new CombinedCmdrSetup(
                         UnityEngine.Object.Instantiate(dummySetupBase),
                        slot.side, slot.forceSetup, zeroIncome, slot.index.ToString());
        }

        /// <summary>
        /// The Player gets no difficulty modifiers, and each AI type gets the matching
        /// eAIDifficulty.
        /// </summary>
        protected virtual AIDifficultyModifiers GetAIDiffModsForSlot(CmdrSlot slot)
        {
            switch (slot.slotType)
            {
                case eCommanderSlotType.Player:
                    return null;
                case eCommanderSlotType.AI_Easy:
                    return new AIDifficultyModifiers(eAIDifficulty.Easy);
                case eCommanderSlotType.AI_Medium:
                    return new AIDifficultyModifiers(eAIDifficulty.Medium);
                case eCommanderSlotType.AI_Hard:
                    return new AIDifficultyModifiers(eAIDifficulty.Hard);

                default:
                    throw new Exception("Invalid Slot");
            }
        }

        /// <summary>
        /// Maps each option's selected index to a multiplier, and an index outside 0 to 3 leaves 1.
        /// Example: income index 2 gives 1.25, matching its 125 % label.
        /// </summary>
        protected IncomeModifiers GetIncomeModifiers(GameModeSetupPanelBase panel)
        {
            float startingPointsMod = 1f;
            switch (panel.startingPointsOption.GetIndex())
            {
                case 0:
                    startingPointsMod = 0.7f;
                    break;
                case 1:
                    startingPointsMod = 1f;
                    break;
                case 2:
                    startingPointsMod = 1.5f;
                    break;
                case 3:
                    startingPointsMod = 1.75f;
                    break;
            }

            float incomeMod = 1f;
            switch (panel.incomeOption.GetIndex())
            {
                case 0:
                    incomeMod = 0.66f;
                    break;
                case 1:
                    incomeMod = 1f;
                    break;
                case 2:
                    incomeMod = 1.25f;
                    break;
                case 3:
                    incomeMod = 1.5f;
                    break;
            }
            float refitBonusMod = 1f;
            switch (panel.refitOption.GetIndex())
            {
                case 0:
                    refitBonusMod = 0.66f;
                    break;
                case 1:
                    refitBonusMod = 1f;
                    break;
                case 2:
                    refitBonusMod = 1.25f;
                    break;
                case 3:
                    refitBonusMod = 1.5f;
                    break;
            }
            // Cast directly to eTFGainMode, so index n becomes the enum value n.
            int taskForceMod = panel.taskForceOption.GetIndex();

            return new IncomeModifiers(startingPointsMod, incomeMod, refitBonusMod, (IncomeModifiers.eTFGainMode)taskForceMod);
        }

    }
}
