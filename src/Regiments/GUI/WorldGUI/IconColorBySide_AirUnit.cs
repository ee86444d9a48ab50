/*
 * Tints an icon once, in Start, with the caller colour of the air unit found above it in the
 * hierarchy, so later colour changes are not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class IconColorBySide_AirUnit : WorldUIModuleBase
    {
        protected Image icon;
        protected Aircraft.AirUnitCore airUnit;

        protected override void Start()
        {
            base.Start();
            airUnit = GetComponentInParent<Aircraft.AirUnitCore>();
            icon = GetComponent<Image>();
            icon.color = airUnit.caller.color;
        }
    }
}
