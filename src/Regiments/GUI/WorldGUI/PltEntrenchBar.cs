/*
 * Fills a bar with the trench module's relativeTimeToNextState.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltEntrenchBar : PltBarFiller {

        protected override float GetFillProgress() => platoon.trench.relativeTimeToNextState;
    }
}
