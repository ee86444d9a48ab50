/*
 * Status message list for an air unit: it looks up its parent air unit in Start and registers with
 * the active air-unit message manager while enabled. Unity runs the first OnEnable, and so the
 * first Register, before Start.
 */
using meldefen.Regiments.Aircraft;

using UnityEngine;
namespace meldefen.Regiments.GUI.WorldGUI
{
    public class AirUnitStatusMessagesList : StatusMessagesListBase {
        public AirUnitCore airUnit { get; protected set; }

        protected override void Start() {
            base.Start();
            airUnit = GetComponentInParent<AirUnitCore>();
        }

        protected override void Register() {
            AirUnitStatusMessagesManager.active.Register(this);
        }

        protected override void Unregister() {
            // Skips the unregister call when no active manager remains, so disabling does not
            // fail.
            if(NullChecks.IsNotNull(AirUnitStatusMessagesManager.active)) {
                AirUnitStatusMessagesManager.active.Unregister(this);
            }
        }

    }
}
