/*
 * Fills a bar with the platoon's relativeHP.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHPBar : PltBarFiller {

        protected override float GetFillProgress() => platoon.health.relativeHP;
    }
}
