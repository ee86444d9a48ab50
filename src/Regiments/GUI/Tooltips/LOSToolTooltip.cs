/*
 * Shows a distance measured by the line-of-sight tool as a localized range value with a unit
 * label.
 */
using meldefen.Localization;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class LOSToolTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<LOSToolTooltip> sa = new SceneSingletonAccessor<LOSToolTooltip>(false);
        public static LOSToolTooltip active => sa.instance;

        // buttons
        public L10NTextReplacer range;

        public void Show(float dist)
        {
            Show();

            // Example: dist 37 gives 37*4/10 = 14.8, which rounds to 15 and times 10 gives 150.
            // The shown value is four times dist, rounded to the nearest 10.
            dist = UnityEngine.Mathf.Round(dist * 4 / 10f) * 10f;
            range.SetID(dist.ToString("0 "), "LS_Measure_m");
        }
    }
}
