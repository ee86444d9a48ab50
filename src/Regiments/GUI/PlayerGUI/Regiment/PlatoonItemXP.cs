/*
 * Sets a platoon item's veterancy badge, taking both the sprite and its color for the given level
 * from PlatoonIcons.
 */
using meldefen.Regiments.Platoons;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemXP : MonoBehaviour
    {
        public Image icon;

        //---

        public void SetXP(eVeterancy xpLvl)
        {
            icon.sprite = PlatoonIcons.active.GetXPSprite(xpLvl);
            icon.color = PlatoonIcons.active.GetXPColor(xpLvl);
        }
    }
}
