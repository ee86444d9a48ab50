/*
 * Names commander slot states: Closed, Player, or AI at three levels.
 */
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public enum eCommanderSlotType
    {
        Closed, Player, AI_Easy, AI_Medium, AI_Hard
    }
}
