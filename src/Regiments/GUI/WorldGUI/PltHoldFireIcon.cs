/*
 * Shows the icon on this object while the platoon's fire mode is HoldFire.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHoldFireIcon : WorldUIModulePlatoonLinked
    {
        protected Image icon;

        protected override void Start() 
        {
            base.Start();

            icon = GetComponent<Image>();

            // Called once here so the icon is already correct before the first Update.
            Update();
        }

        private void Update() 
        {
            icon.enabled = platoon.fireMode.currentMode == eFireMode.HoldFire;
        }
    }
}
