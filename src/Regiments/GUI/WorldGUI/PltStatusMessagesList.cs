/*
 * Status message list tied to the parent platoon, registered with the platoon message manager
 * while enabled.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltStatusMessagesList : StatusMessagesListBase {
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
        /// Drops the cached platoon before the base enable logic runs, so a reparented object
        /// resolves its new parent platoon.
        /// </summary>
        protected override void OnEnable() {
            _platoon = null;
            base.OnEnable();
        }

        protected override void Register() {
            PltStatusMessagesManager.active.Register(this);
        }

        protected override void Unregister() {
            PltStatusMessagesManager.active.Unregister(this);
        }
    }
}
