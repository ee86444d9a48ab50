/*
 * Each frame, sets an icon's sprite and colour from PlatoonIcons for the platoon's veterancy
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelExperience : WorldUIModulePlatoonLinked
    {
        public Image icon;


        protected void Update() 
        {
            eVeterancy xp = platoon.experience.XPLevel;
            icon.sprite = PlatoonIcons.active.GetXPSprite(xp);
            icon.color = PlatoonIcons.active.GetXPColor(xp);
        }
    }
}
