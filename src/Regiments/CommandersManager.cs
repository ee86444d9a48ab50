/*
 * Keeps one registry of commanders per side, keyed by slot: one dictionary for Blue and one for
 * Red, both created in Awake. A commander is placed either into a named slot or into the first
 * free slot among Slot1 to Slot4. Occupied slots and full sides raise exceptions. Counting leaves
 * out the Dummy and ServiceAI slots. Lookups reject the White side.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Commanders;
using System;

namespace meldefen.Regiments
{
    public class CommandersManager : MonoBehaviour
    {
        private static SceneSingletonAccessor<CommandersManager> singleton = new SceneSingletonAccessor<CommandersManager>(false);
        public static CommandersManager active { get { return singleton.instance; } }

        /// <summary>
        /// Blue side's commanders keyed by slot. Both dictionaries are created in Awake, so adding
        /// a commander before Awake fails.
        /// </summary>
        public Dictionary<eCommanderSlots, Commander> blueSet;
        public Dictionary<eCommanderSlots, Commander> redSet;

        public int GetPlayCommandersCount(eSides side)
        {
            if (side == eSides.White)
            {
                return 0;
            }

            // Any side other than Blue reads redSet here. Dummy and ServiceAI keys are not
            // counted, so a side with Slot1, Slot2 and ServiceAI filled yields 2.
            return (side == eSides.Blue ? blueSet : redSet).Where((s) => (s.Key != eCommanderSlots.Dummy) &&
                                                                        (s.Key != eCommanderSlots.ServiceAI)).Count();
        }

        void Awake()
        {
            blueSet = new Dictionary<eCommanderSlots, Commander>();
            redSet = new Dictionary<eCommanderSlots, Commander>();
        }

        public void AddCommanderToSlot(Commander cmdr, eCommanderSlots slot)
        {
            // Every side other than Blue, White included, is stored in redSet.
            var cmdrDict = cmdr.side == eSides.Blue ? blueSet : redSet;

            // Checked before cmdr.slot is written, so a rejected commander keeps its previous
            // slot.
            if (cmdrDict.ContainsKey(slot))
            {
                throw new UnityException("Slot " + slot.ToString() + " is already occupied");
            }

            cmdr.slot = slot;
            cmdrDict.Add(slot, cmdr);
        }

        public void AddRegularCommander(Commander cmdr)
        {
            var cmdrDict = cmdr.side == eSides.Blue ? blueSet : redSet;

            // Find a free slot
            eCommanderSlots targetSlot = eCommanderSlots.Dummy;
            // Slots are tried in order from Slot1 to Slot4 and the first free one is used. With
            // Slot1 and Slot3 taken, the commander goes to Slot2.
            if (!cmdrDict.ContainsKey(eCommanderSlots.Slot1))
            {
                targetSlot = eCommanderSlots.Slot1;
            }
            else if (!cmdrDict.ContainsKey(eCommanderSlots.Slot2))
            {
                targetSlot = eCommanderSlots.Slot2;
            }
            else if (!cmdrDict.ContainsKey(eCommanderSlots.Slot3))
            {
                targetSlot = eCommanderSlots.Slot3;
            }
            else if (!cmdrDict.ContainsKey(eCommanderSlots.Slot4))
            {
                targetSlot = eCommanderSlots.Slot4;
            }
            else
            {
                // All four regular slots are taken. This method never assigns Dummy or ServiceAI.
                throw new UnityException("No free slots");
            }

            AddCommanderToSlot(cmdr, targetSlot);
        }

        public Commander GetCommanderAtSlot(eSides side, eCommanderSlots slot)
        {
            if (side == eSides.White)
            {
                throw new ArgumentException();
            }

            // Dictionary indexing throws KeyNotFoundException for an empty slot, so the null check
            // below only sees a null commander stored in a slot.
            var cmdr = (side == eSides.Blue ? blueSet : redSet)[slot];
            
            if (cmdr == null)
            {
                throw new UnityException("Failed to find commander at " + side.ToString() + "  " + slot.ToString());
            }
            return cmdr;
        }
    }
}
