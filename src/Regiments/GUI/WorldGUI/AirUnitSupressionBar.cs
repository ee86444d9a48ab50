/*
 * Fills a bar with the suppression level of the air unit above it in the hierarchy, tinted with
 * that unit's caller colour.
 */
namespace meldefen.Regiments.GUI.WorldGUI
{
    public class AirUnitSupressionBar : AbstractBarFiller
    {
        protected Aircraft.AirUnitCore airUnit;

        protected override void Start()
        {
            base.Start();

            airUnit = GetComponentInParent<Aircraft.AirUnitCore>();
            // Multiplying the colour by 2 doubles every channel, alpha included, which brightens
            // the tint.
            bar.color = airUnit.caller.color * 2;
        }

        protected override float GetFillProgress()
        {
            return airUnit.suppression.relativeSupression;
        }
    }
}
