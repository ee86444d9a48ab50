/*
 * Fills a bar with the platoon's ammo fraction, ammo01.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltAmmoBar : PltBarFiller {

        protected override float GetFillProgress() => platoon.ammo.ammo01;
    }
}
