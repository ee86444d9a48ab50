/*
 * Gives every aircraft controller access to its sibling controllers on the same GameObject. Each
 * accessor passes its private backing field by reference, together with this GameObject, to
 * LazyInit.GetControllerLink, so links are resolved on first use rather than wired up by hand. The
 * convenience properties chain through these links: position reads the core's cached position, and
 * velocity reads the movement controller. The accessors are virtual, so a subclass can redirect
 * any link.
 */
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public abstract class AirUnitBaseClass : MonoBehaviour
    {
        /*controller baking system*/
        private AirUnitCore _core;
        private AirUnitEvents _events;
        private AirUnitMovementController _movement;
        private AirUnitAudioController _audio;
        private AirUnitDamageController _damage;
        private AirUnitSuppressionController _suppression;
        private AirUnitAttackController _attack;
        private AirUnitWeapons _weapons;
        private AirUnitVisuals _visuals;
        private AirUnitDeathController _death;
        /*--*/

        public AirUnitParameters airUnitParams => core.airUnitParameters;
        public AirPackageParametersBase airPackageParams => core.airPackageParameters;
        /// <summary>
        /// Reflects the value AirUnitCore last cached, which it refreshes in Start and after every
        /// movement update in its Update.
        /// </summary>
        public Vector3 position => core.cachedPosition;
        public Vector3 velocity => movement.velocity;

        /// <summary>
        /// airUnitParams, airPackageParams and position all go through this link, so the
        /// AirUnitCore component must exist on the object.
        /// </summary>
        public virtual AirUnitCore core
        {
            get { return LazyInit.GetControllerLink(ref _core, gameObject); }
        }
        public virtual AirUnitEvents events
        {
            get { return LazyInit.GetControllerLink(ref _events, gameObject); }
        }
        public virtual AirUnitMovementController movement
        {
            get { return LazyInit.GetControllerLink(ref _movement, gameObject); }
        }
        public virtual AirUnitAudioController audio
        {
            get { return LazyInit.GetControllerLink(ref _audio, gameObject); }
        }
        public virtual AirUnitDamageController damage
        {
            get { return LazyInit.GetControllerLink(ref _damage, gameObject); }
        }
        public virtual AirUnitSuppressionController suppression
        {
            get { return LazyInit.GetControllerLink(ref _suppression, gameObject); }
        }
        public virtual AirUnitAttackController attack
        {
            get { return LazyInit.GetControllerLink(ref _attack, gameObject); }
        }
        public virtual AirUnitWeapons weapons
        {
            get { return LazyInit.GetControllerLink(ref _weapons, gameObject); }
        }
        public virtual AirUnitVisuals visuals
        {
            get { return LazyInit.GetControllerLink(ref _visuals, gameObject); }
        }
        public virtual AirUnitDeathController death
        {
            get { return LazyInit.GetControllerLink(ref _death, gameObject); }
        }
    }
}
