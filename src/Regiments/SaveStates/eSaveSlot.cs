/*
 * Names eight save slots, Slot1 through Slot8, numbered zero to seven.
 */
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
    public enum eSaveSlot
    {
        Slot1, Slot2, Slot3, Slot4, Slot5, Slot6, Slot7, Slot8
    }
}
