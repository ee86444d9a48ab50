/*
 * Fades its canvas group out over 0.15 seconds while the platoon is unidentified and back in once
 * it is, requested again every frame.
 */
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHideIfUnidentified : WorldUIModulePlatoonLinked
    {
        public IndependentFadeableCanvasGroup ifcg;


        private void Update()
        {
            if (!platoon.isIdentified) ifcg.FadeOut(0.15f);
            else ifcg.FadeIn(0.15f);
        }
    }
}
