/*
 * Acts as an aircraft's identity in the wider game. It carries the linked parameter assets and tac
 * aid controller, caches position and forward vectors each frame, and answers targeting, damage,
 * suppression and spotting queries. Damage and suppression calls are forwarded to the damage and
 * suppression controllers, and the unit's side comes from the calling commander. Start registers
 * the unit with GameQueries and the visibility manager, then raises OnSpawned. Reaching evac or
 * dying runs FinalizeCore, which undoes both registrations and destroys the GameObject. Update
 * drives movement explicitly, so the cache reflects the position after this frame's move.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.TacAids;
using System;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitCore : AirUnitBaseClass, ISpottable, ITargetable, IIndividualTarget, IDamageable, ISuppressable
    {
        //linked DS
        public AirUnitParameters airUnitParameters;
        public AirPackageParametersBase airPackageParameters;
        public TacAidParametersBase taParameters;
        public AbstractTacAidController taController;
        //--
        private VisibleEntity visEnt;
        private int cachedInstanceID;
        public Vector3 cachedPosition, cachedPositionXZ;
        public Vector3 cachedForward, cachedForwardXZ;
        /// <summary>
        /// taController must be assigned before Start, which reads caller.side to register
        /// visibility and from which side is also derived.
        /// </summary>
        public Commander caller => taController.caller;

        //ISpottable
        public event Action Spotted;

        /*ITargetable properties*/
        public int instanceID => cachedInstanceID;
        public eSides side => caller.side;
        public eTargetType targetType => eTargetType.Aircraft;
        /*--*/

        //IIndividualTargetProperties
        bool IIndividualTarget.isValidAsIndividual => !damage.isDead;
        eIndivTargetSubtype IIndividualTarget.subtype => eIndivTargetSubtype.Soft;
        //--

        public bool isEvacing => movement != null && movement.state == AirUnitMovementController.eMoveStates.Evac;

        public bool coreInit
        {
            get;
            protected set;
        }

        private void Awake()
        {
            // Cached once in Awake and served by instanceID afterwards.
            cachedInstanceID = GetInstanceID();
        }

        private void Start()
        {
            GameQueries.airUnits.Add(this);
            UpdateCachedValues();
            visEnt = new VisibleEntity(this, eTargetType.Aircraft, caller.side);
            VisibilityManager.active.Register(visEnt);

            events.EvacReached += FinalizeCore;
            events.Died += FinalizeCore;

            coreInit = true;
            // coreInit is set before OnSpawned, so global AirUnitSpawned listeners see a fully
            // registered unit.
            events.OnSpawned();
        }

        void Update()
        {
            movement.ManualUpdate();
            UpdateCachedValues();
        }

        private void UpdateCachedValues()
        {
            if (transform.isNull()) return;

            cachedPosition = transform.position;
            cachedPositionXZ = cachedPosition._XZ();
            cachedForward = transform.forward;
            cachedForwardXZ = cachedForward._XZ();
        }

        void FinalizeCore()
        {
            events.Died -= FinalizeCore;
            events.EvacReached -= FinalizeCore;
            GameQueries.airUnits.Remove(this);
            VisibilityManager.active.Unregister(visEnt);
            // Destroy is deferred to the end of the frame, so other handlers of the same Died or
            // EvacReached invocation can still use this object.
            Destroy(gameObject);
        }

        IIndividualTarget ITargetable.ClaimIndividualTarget(ProjectileValues projValues)
        {
            // Every claim resolves to this unit itself, since an aircraft is one individual
            // target.
            return this;
        }

        bool ITargetable.isTargetableBy(PlatoonCore shooter, ProjectileCore projectile)
        {
            // IsSpotted returns true, so this reduces to whether the projectile's warheads are
            // viable against aircraft.
            if (!IsSpotted())
                return false;
            if (!projectile.warheads.viableAgainst(targetType))
                return false;

            return true;
        }

        bool ITargetable.isVisibleBy(PlatoonCore shooter)
        {
            return true;
        }

        bool ITargetable.isVisibleBy(PlatoonCore shooter, ProjectileCore projectile)
        {
            return true;
        }

        DamageData IDamageable.ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData)
        {
            return damage.ReceiveDamage(assignment, hitData);
        }

        DamageData IDamageable.ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPosition)
        {
            return damage.ReceiveAreaDamage(areaDamage, impactPosition);
        }

        void ISuppressable.ReceiveSuppression(float value)
        {
            suppression.ReceiveSuppression(value);
        }
        void ISuppressable.ReceiveAreaSuppression(AreaDamage areaDamage, Vector3 impactPoint)
        {
            // Area suppression applies the flat suppressionValue; impactPoint and distance play no
            // part.
            suppression.ReceiveSuppression(areaDamage.parameters.suppressionValue);
        }

        /*ISpottable*/
        public bool IsVisibleToPlr()
        {
            return true;
        }

        public bool IsSpotted()
        {
            return true;
        }

        public Vector3 GetPosition()
        {
            return cachedPosition;
        }

        public void SetVisibility(eSides sensorSide, eVisibility visibility)
        {
            if (sensorSide == caller.side)
                return;

            if (visibility != eVisibility.NoLOS && !IsSpotted())
                Spotted?.Invoke();
        }

        public void SetIdentification(eIdentification identification)
        {

        }
    }
}
