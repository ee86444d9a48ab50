/*
 * Base for platoon bars that resolves the owning PlatoonCore lazily from the parents and caches
 * it. The cache is cleared on each enable so the next access looks it up again, and subclasses
 * supply GetFillProgress.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class PltBarFiller : AbstractBarFiller
    {
        protected PlatoonCore _platoon;
        public PlatoonCore platoon
        {
            get 
            {
                if (NullChecks.isNull(_platoon)) _platoon = GetComponentInParent<PlatoonCore>();
                return _platoon;
            }
        }


        private void OnEnable() 
        {
            _platoon = null;
        }
    }
}
