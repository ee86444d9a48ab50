/*
 * Slot-type dropdown for one slot. Blue sides get five options including Player, and other sides
 * get four without it. The same type therefore sits at different indices, so ChangeType and the
 * dropdown handler both translate between index and eCommanderSlotType by side. A user change sets
 * slotType and raises ValueChanged, while ChangeType sets it from code.
 */
using meldefen.Localization;
using System;
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class SlotType : MonoBehaviour
    {
        public L10NDropdownReplacer dropdownReplacer;
        public TMP_Dropdown slotDropdown;

        public eCommanderSlotType slotType { get; protected set; }

        /// <summary>
        /// Fixed at Init. It decides which option list is shown and how indices map to types.
        /// </summary>
        private eSides side;

        public event Action ValueChanged;

        public void Init(eCommanderSlotType slot, eSides side)
        {
            this.side = side;

            dropdownReplacer.SetOptionsLocIDs(side == eSides.Blue ? GetOptions() : GetOptions_NoPlr());

            slotDropdown.onValueChanged.AddListener(SlotDropdownValueChangedHandler);
            // The listener is already attached, so the value set in ChangeType can also run the
            // handler.
            ChangeType(slot);
        }

        public void ChangeType(eCommanderSlotType slot)
        {
            slotType = slot;

            // The enum's integer value is used as the index. For non-Blue sides, values of 1 or
            // more move down one to skip the absent Player entry.
            int index = (int)slot;
            if (side != eSides.Blue && index >= 1)
                index--;

            slotDropdown.value = index;
        }

        private void SlotDropdownValueChangedHandler(int index)
        {
            // The switch overwrites this for indices 0 to 4.
            slotType = (eCommanderSlotType)index;
            switch (index)
            {
                // Example: index 2 is AI_Easy on the Blue side but AI_Medium elsewhere, since only
                // Blue has the Player entry.
                case 0:
                    slotType = eCommanderSlotType.Closed;
                    break;
                case 1:
                    slotType = side == eSides.Blue ? eCommanderSlotType.Player : eCommanderSlotType.AI_Easy;
                    break;
                case 2:
                    slotType = side == eSides.Blue ? eCommanderSlotType.AI_Easy : eCommanderSlotType.AI_Medium;
                    break;
                case 3:
                    slotType = side == eSides.Blue ? eCommanderSlotType.AI_Medium : eCommanderSlotType.AI_Hard;
                    break;
                case 4:
                    slotType = side == eSides.Blue ? eCommanderSlotType.AI_Hard : eCommanderSlotType.Closed;
                    break;
            }
            ValueChanged?.Invoke();
        }

        List<string> GetOptions()
        {
            return new List<string>()
            {
                "LS_Slot_Closed",
                "LS_Slot_Player",
                "LS_Slot_AI_Easy",
                "LS_Slot_AI_Medium",
                "LS_Slot_AI_Hard",
            };
        }

        List<string> GetOptions_NoPlr()
        {
            return new List<string>()
            {
                "LS_Slot_Closed",
                "LS_Slot_AI_Easy",
                "LS_Slot_AI_Medium",
                "LS_Slot_AI_Hard",
            };
        }

    }
}
