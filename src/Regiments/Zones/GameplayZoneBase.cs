/*
 * Common base for gameplay zones. It registers with the zone manager on enable, unregisters on
 * disable only while a manager is active, and lazily links the ZoneCore on the same object.
 */
namespace meldefen.Regiments.Zones {
    using UnityEngine;

    using meldefen.Mapping.GPPoints;
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.MissionScript;

    public abstract class GameplayZoneBase : SceneBehaviour {
        protected ZoneCore _core;

        protected virtual void OnEnable() {
            RegisterWithManager();
        }

        protected virtual void OnDisable() {
            if (ZoneManager.active != null) {
                UnregisterWithManager();
            }
        }

        protected virtual void RegisterWithManager() {
        }

        protected virtual void UnregisterWithManager() {
        }

        public virtual ZoneCore core {
            // Resolved through LazyInit on first use and cached in _core.
            get { return LazyInit.GetControllerLink(ref _core, gameObject); }
        }
    }
}
