/*
 * Base for world UI pieces tied to a parent platoon. The getter resolves the platoon lazily and
 * caches it.
 */
using meldefen.Regiments.Platoons;

using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class WorldUIModulePlatoonLinked : WorldUIModuleBase {
        protected PlatoonCore _platoon;
        public PlatoonCore platoon {
            get {
                if(NullChecks.isNull(_platoon)) {
                    _platoon = GetComponentInParent<PlatoonCore>();
                }
                return _platoon;
            }
        }

        /// <summary>
        /// Clearing the cache forces a fresh parent lookup. Subclasses call this before reading
        /// platoon in their own OnEnable.
        /// </summary>
        protected virtual void OnEnable() {
            _platoon = null;
        }
    }
}
