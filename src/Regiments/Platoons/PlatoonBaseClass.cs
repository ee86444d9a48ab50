/*
 * Common base for a platoon's components. It gives each component direct references to the platoon
 * and its sibling modules, plus shortcuts to the platoon's cached transform values. The references
 * are NonSerialized, so Unity does not save them; they must be assigned at runtime, for example by
 * copying them from an already wired component through CacheLinksFromOther. Awake subscribes to
 * the static PlatoonRemoved event, and the handler unsubscribes only when the removed platoon is
 * this component's own. An override of Awake or PltRemovedHandler must call the base version, as
 * the overrides here do, or the subscription is never made or never released.
 */
namespace meldefen.Regiments.Platoons
{
    using Commanders;
    using Modules;
    using UnityEngine;

    public abstract class PlatoonBaseClass : MonoBehaviour
    {
        /// <summary>
        /// Platoon-wide event hub; AddCommand and Clear in the AI controller report through it.
        /// </summary>
        [System.NonSerialized] public PlatoonEventsController events;

        [System.NonSerialized] public LinkedPresentation presentation;

        /// <summary>
        /// The owning platoon. IsEventApplicable and every shortcut below read through it, so it
        /// must be set before any of them is used.
        /// </summary>
        [System.NonSerialized] public PlatoonCore platoon;
        [System.NonSerialized] public Commander commander;
        [System.NonSerialized] public PlatoonDebug debug;
        [System.NonSerialized] public PlatoonUnitManager unitManager;
        [System.NonSerialized] public PlatoonLogController log;
        [System.NonSerialized] public PlatoonBuffGFX gfx;
        [System.NonSerialized] public PlatoonStatuses status;
        [System.NonSerialized] public PlatoonAttackController attack;
        [System.NonSerialized] public PlatoonWeaponController weapons;
        [System.NonSerialized] public PlatoonWeaponQueries weaponQueries;
        [System.NonSerialized] public PlatoonVision vision;
        [System.NonSerialized] public PlatoonModes mode;
        [System.NonSerialized] public PlatoonMovementAudio moveAudio;
        [System.NonSerialized] public PlatoonFireModes fireMode;
        [System.NonSerialized] public PlatoonParameters parameters;
        [System.NonSerialized] public PlatoonAmmo ammo;
        [System.NonSerialized] public PlatoonRefit refit;
        [System.NonSerialized] public PlatoonAIController ai;
        [System.NonSerialized] public PlatoonAnchors anchor;
        [System.NonSerialized] public PlatoonModifiers modifiers;
        [System.NonSerialized] public PlatoonDamage damage;
        [System.NonSerialized] public PlatoonHealth health;
        [System.NonSerialized] public PlatoonSuppression suppression;
        [System.NonSerialized] public PlatoonSAMovementController movement;
        [System.NonSerialized] public PlatoonPathController path;
        [System.NonSerialized] public PlatoonBoids dismounts;
        [System.NonSerialized] public PlatoonExperience experience;
        [System.NonSerialized] public PlatoonMobility mobility;
        [System.NonSerialized] public PlatoonTrench trench;
        [System.NonSerialized] public PlatoonDrawController draw;
        [System.NonSerialized] public PlatoonZOC zoc;
        [System.NonSerialized] public PlatoonPinningModule pinModule;
        [System.NonSerialized] public Transform centerTransform;

        protected virtual void Awake()
        {
            // The event is static, so every component sees the removal of every platoon and
            // filters in the handler.
            PlatoonEvents.PlatoonRemoved += PltRemovedHandler;
        }

        protected virtual void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // The removal of another platoon leaves the subscription in place.
            if (!IsEventApplicable(plt))
                return;
            PlatoonEvents.PlatoonRemoved -= PltRemovedHandler;
        }

        protected bool IsEventApplicable(PlatoonCore plt)
        {
            // Reference comparison against this component's own platoon.
            return plt == platoon;
        }

        //----------------------------------
        // -- SHORTCUTS FOR VALUES --

        public Vector3 position
        {
            // Reads values cached on PlatoonCore, not the live transform.
            get { return platoon.cachedPosition; }
        }

        public Vector3 positionXZ
        {
            get { return platoon.cachedPositionXZ; }
        }

        public Vector3 forward
        {
            get { return platoon.cachedForward; }
        }

        public Vector3 forwardXZ
        {
            get { return platoon.cachedForwardXZ; }
        }

        public Vector3 moveDirection
        {
            // Unlike the cached shortcuts, this reads the mover's current direction to its move
            // target on each access.
            get { return platoon.movement.mover.trueDirToMoveTarget; }
        }

        public Quaternion rotation
        {
            get { return platoon.cachedRot; }
        }

        public Quaternion rotationY
        {
            get { return platoon.cachedRotY; }
        }

        public Quaternion facingRotation
        {
            // Facing comes from the trench module rather than from the platoon's rotation.
            get { return platoon.trench.trenchFacing; }
        }

        //----------------------------------

        public static void CacheLinksFromOther(PlatoonBaseClass thisComp, PlatoonBaseClass cachedComp)
        {
            // Copies each sibling reference from cachedComp by assignment, so both components
            // share the same module instances. A field added to the class is shared only if it is
            // also copied here; centerTransform is not among the copied fields.
            thisComp.presentation = cachedComp.presentation;
            thisComp.parameters = cachedComp.parameters;

            thisComp.platoon = cachedComp.platoon;
            thisComp.commander = cachedComp.commander;
            thisComp.debug = cachedComp.debug;
            thisComp.unitManager = cachedComp.unitManager;
            thisComp.log = cachedComp.log;
            thisComp.gfx = cachedComp.gfx;
            thisComp.events = cachedComp.events;
            thisComp.status = cachedComp.status;
            thisComp.attack = cachedComp.attack;
            thisComp.weapons = cachedComp.weapons;
            thisComp.weaponQueries = cachedComp.weaponQueries;
            thisComp.vision = cachedComp.vision;
            thisComp.draw = cachedComp.draw;
            thisComp.mode = cachedComp.mode;
            thisComp.fireMode = cachedComp.fireMode;
            thisComp.ammo = cachedComp.ammo;
            thisComp.refit = cachedComp.refit;
            thisComp.ai = cachedComp.ai;
            thisComp.anchor = cachedComp.anchor;
            thisComp.modifiers = cachedComp.modifiers;
            thisComp.damage = cachedComp.damage;
            thisComp.health = cachedComp.health;
            thisComp.suppression = cachedComp.suppression;
            thisComp.movement = cachedComp.movement;
            thisComp.moveAudio = cachedComp.moveAudio;
            thisComp.path = cachedComp.path;
            thisComp.dismounts = cachedComp.dismounts;
            thisComp.experience = cachedComp.experience;
            thisComp.mobility = cachedComp.mobility;
            thisComp.trench = cachedComp.trench;
            thisComp.zoc = cachedComp.zoc;
            thisComp.pinModule = cachedComp.pinModule;
        }
    }
}
