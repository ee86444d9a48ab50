/*
 * Keeps a platoon's position, rotation and visibility cached per frame and routes incoming damage,
 * suppression, spotting, identification and affects to sibling modules such as damage, dismounts,
 * suppression, status and modifiers. After instantiation, EarlyInit seeds the cache from the spawn
 * pose, and OnCustomSpawnInit starts a coroutine that refreshes it every frame, so most getters
 * read cached values rather than the mover. Equality and hashing use the Unity instance ID cached
 * in Awake. Die, Remove, Undeploy and scene unloading all end in RemovePlt, which is guarded to
 * run once, raises removal events, strips the units and destroys the GameObject.
 */
using meldefen.Formations;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Units;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 649
namespace meldefen.Regiments.Platoons
{
    public class PlatoonCore : PlatoonBaseClass, ITargetable, IAffectable, IDamageable, ISuppressable, ISpottable
    {
        public string callsign;
        public int callsignID;
        public eVoiceReportNationality voiceNationality;
        public CamoParameters camoParams;
        public DecalParameters decalParams;
        public BoidVisualRig vehCrewBoidRig;
        public BoidVisualRig nbc_vehCrewBoidRig;
        public TaskForce taskForce;
        public StackBase stack;

        [HideInInspector] public GUI.WorldGUI.PltLabel pltLabel;
        /// <summary>
        /// Set true in Awake and false at the end of RemovePlt. Unity's Destroy is deferred to the
        /// end of the frame, so this flag turns false before the object itself is gone.
        /// </summary>
        [HideInInspector] public bool isNotNull = false;
        [HideInInspector] public bool isPlayerPlatoon;
        [HideInInspector] public bool hasRoachAI;
        [HideInInspector] public bool disableCapPoints;
        [HideInInspector] public bool isSelected;
        [HideInInspector] public bool isRetreating;
        [HideInInspector] public bool isHighLOD;

        [HideInInspector] public PlatoonCoyLeaderModule leaderModule;
        [HideInInspector] public PlatoonCore coyLeader;
        [HideInInspector] public PlatoonParameters coyLeaderParameters;
        [HideInInspector] public bool isSlave;

        /// <summary>
        /// These cached fields are written by EarlyInit, by every UpdateCachedValues pass and by
        /// Teleport. Readers see the state from the most recent of these writes.
        /// </summary>
        [HideInInspector] public Vector3 cachedPosition;
        [HideInInspector] public Vector3 cachedPositionXZ;
        [HideInInspector] public Vector3 cachedForward;
        [HideInInspector] public Vector3 cachedForwardXZ;
        [HideInInspector] public Quaternion cachedRot;
        [HideInInspector] public Quaternion cachedRotY;
        /// <summary>
        /// True when the platoon is on the active player's side or has full identification.
        /// </summary>
        [HideInInspector] public bool cachedIsIdentified;
        protected bool cachedIsSpotted;
        protected bool cachedIsVisible;
        [HideInInspector] public int cachedInstanceID;
        /// <summary>
        /// Guards RemovePlt, so later removal calls on the same platoon do nothing.
        /// </summary>
        private bool isBeingRemoved;

        //---------Statistics
        public float timeAlive { get; protected set; }
        public int pointsInvested { get; set; }

        //---------Sides
        public eSides side => commander.side;

        //---------Display properties
        public eDisplayType displayType => parameters.displayType;
        public eDisplayMod displayModifier1 => parameters.displayModifier1;
        public eDisplayMod displayModifier2 => parameters.displayModifier2;

        //---------Targeting
        public eTargetType targetType => parameters.targetType;

        //---------Units
        public int maxUnitCount => unitManager.maxUnitCount;
        public int unitCount => unitManager.unitCount;
        public List<UnitCore> units => unitManager.units;
        public IEnumerable<UnitCore> enumerableUnits => unitManager.units;

        //---------Misc
        public bool isIdentified => cachedIsIdentified;
        public bool isCompany => parameters.isCompany;

        //---------Other Handles
        public event Action Spotted;
        /// <summary>
        /// Reads the cached flag, so a spotted status activated in SetVisibility shows here only
        /// after the next cache refresh.
        /// </summary>
        public bool IsSpotted() => cachedIsSpotted;
        public bool IsVisibleToPlr() => cachedIsVisible;

        //---------Equality
        public static bool operator ==(PlatoonCore a, PlatoonCore b)
        {
            // A left operand that NullChecks treats as null is equal only to a right operand that
            // is also null. Otherwise the comparison goes to Equals, so both operators compare
            // instance IDs.
            if (NullChecks.IsNull(a))
            {
                if (NullChecks.IsNull(b)) return true;
                else return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(PlatoonCore a, PlatoonCore b) => !(a == b);

        public override bool Equals(object obj)
        {
            var item = obj as PlatoonCore;

            // The runtime types must match exactly, so a subclass instance never equals a base
            // PlatoonCore, even when the IDs match.
            if (obj == null || NullChecks.IsNull(item) || GetType() != obj.GetType())
            {
                return false;
            }

            return item.cachedInstanceID == cachedInstanceID;
        }
        /// <summary>
        /// Uses the same ID as Equals, which keeps hashing consistent with equality for
        /// dictionaries and sets.
        /// </summary>
        public override int GetHashCode() => cachedInstanceID;
        public int instanceID => cachedInstanceID;


        //===========================================================================================
        protected override void Awake()
        {
            base.Awake();
            isNotNull = true;
            // The ID is cached here rather than at spawn, so equality works as soon as the
            // component wakes.
            cachedInstanceID = GetInstanceID();
            // Subscribing here means a map unload removes every live platoon as a service removal.
            MapLoadingController.SceneUnloading += SceneUnloadingHandler;
        }
        private void SceneUnloadingHandler()
        {
            Remove(true);
            MapLoadingController.SceneUnloading -= SceneUnloadingHandler;
        }

        /// <summary>
        /// Called on custom spawn, immediately after instatiation of platoon
        /// </summary>
        public void EarlyInit(Vector3 pos, Quaternion rot)
        {
            // The position is only coarse-aligned until the first cache refresh can choose the
            // finer alignment.
            Vector3 forward = rot * Vector3.forward;
            cachedPosition = pos.GetCoarseAlignedPosition(false);
            cachedPositionXZ = cachedPosition._XZ();
            cachedForward = forward;
            cachedForwardXZ = cachedForward._XZ();
            cachedRot = rot;
            cachedRotY = cachedRot._Y();
        }
        public void OnCustomSpawnInit()
        {
            events.OnCoreSpawned();
            // On spawn at night, a permanent night-time affect is applied through the modifiers.
            if (GameQueries.isNight) modifiers.EnableAffect(eAffectType.Affect_NightTime, float.PositiveInfinity);
            // The refresh loop runs until RemovePlt calls StopAllCoroutines or the object is
            // destroyed.
            StartCoroutine(UpdateCacheCoroutine());
        }

        void Update()
        {
            timeAlive += Time.deltaTime;
            var activeCDR = GameQueries.activePlayer;
            // The platoon counts as selected when it is in the active player's selection or is
            // that player's reference-only selection.
            isSelected = activeCDR.selection.Contains(this) || activeCDR.refOnlySelection == this;
        }

        IEnumerator UpdateCacheCoroutine()
        {
            while (true)
            {
                UpdateCachedValues();
                yield return null;
            }
        }
        void UpdateCachedValues()
        {
            // Friendly platoons always count as identified. Enemy platoons count only at full
            // identification.
            cachedIsIdentified = (side == GameQueries.activePlayer.side) || (status.identifiedStatus.ident == eIdentification.Full);
            cachedPosition = movement.mover.position;
            // The fine alignment needs cachedIsVisible and isHighLOD, but both are reassigned
            // further down, so this line uses their values from the previous refresh. Moving those
            // assignments above this line would change which frame's visibility and LOD decide the
            // alignment.
            cachedPosition = (cachedIsVisible && isHighLOD) ? cachedPosition.GetAlignedPosition(false) : cachedPosition.GetCoarseAlignedPosition(false);
            // The XZ copy comes from the raw mover position, not from the aligned one above.
            cachedPositionXZ = movement.mover.position._XZ();
            cachedForward = movement.mover.forward;
            cachedForwardXZ = movement.mover.forward._XZ();
            cachedRot = movement.mover.rotation;
            cachedRotY = movement.mover.rotation._Y();
            cachedIsSpotted = status.spottedStatus.isActive;
            // Visible when the global override is on, when the platoon is friendly, or when it was
            // spotted in this refresh.
            cachedIsVisible = GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE || side == GameQueries.activePlayer.side || cachedIsSpotted;
            isRetreating = mode.currentMode == ePltMode.Retreat;
            // Only the two closest LOD bands count as high detail.
            isHighLOD = draw.lodLevel == InstancedDrawers.eUPRLODFlags.LOD0 || draw.lodLevel == InstancedDrawers.eUPRLODFlags.LOD1;
        }

        //===========================================================================================
        Damage.DamageData IDamageable.ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData)
        {
            // Soft-subtype hits land on dismounted infantry. All other hits go to the vehicle
            // damage model.
            if (assignment.indivSubtype == eIndivTargetSubtype.Soft)
            {
                return dismounts.ReceiveDamage(assignment, hitData);
            }
            else
            {
                return damage.ReceiveDamage(assignment, hitData);
            }
        }
        Damage.DamageData IDamageable.ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPoint)
        {
            var data = damage.ReceiveAreaDamage(areaDamage, impactPoint);
            // Area damage reaches dismounts only when they exist and the platoon is in Special
            // mode. Their result is added to the vehicle result.
            if (NullChecks.IsNotNull(dismounts) && mode.currentMode == ePltMode.Special) data += dismounts.ReceiveAreaDamage(areaDamage, impactPoint);
            return data;
        }
        void ISuppressable.ReceiveSuppression(float value)
        {
            suppression.ReceiveSuppression(value);
        }
        void ISuppressable.ReceiveAreaSuppression(AreaDamage areaDamage, Vector3 impactPoint)
        {
            suppression.ReceiveAreaSuppression(areaDamage, impactPoint);
        }
        public void SetVisibility(eSides sensorSide, eVisibility visibility)
        {
            // Reports from the platoon's own side are ignored.
            if (sensorSide == side) return;
            // Spotted fires once per transition from unspotted, for any LOS besides NoLOS; only
            // DirectLOS actually activates spotted status.
            if (visibility != eVisibility.NoLOS && !IsSpotted()) Spotted?.Invoke();
            if (visibility == eVisibility.DirectLOS) status.spottedStatus.Activate();
        }
        public void SetIdentification(eIdentification identification)
        {
            status.identifiedStatus.Activate(identification);
        }
        public void AddAffect(eAffectType affect, float duration = float.PositiveInfinity)
        {
            modifiers.EnableAffect(affect, duration);
        }
        public void RemoveAffect(eAffectType affect)
        {
            modifiers.DisableAffect(affect);
        }
        public float GetModifierValue(eModifierType type)
        {
            return modifiers.GetModifierValue(type);
        }

        bool ITargetable.isTargetableBy(PlatoonCore shooter, ProjectileCore projectile)
        {
            // A target must be spotted and the projectile's warheads must suit its target type.
            if (!IsSpotted()) return false;
            if (!projectile.warheads.viableAgainst(targetType)) return false;
            return true;
        }
        public bool isVisibleBy(PlatoonCore shooter)
        {
            return shooter.vision.HasLOS(this);
        }
        public bool isVisibleBy(PlatoonCore shooter, ProjectileCore proj)
        {
            return shooter.vision.HasLOS(this, proj);
        }

        public IIndividualTarget ClaimIndividualTarget(ProjectileValues projValues = null)
        {
            // Dismount-only platoons always try their dismounts first. Mechanized platoons do so
            // only when the roll succeeds. If the dismount claim returns null, a random unit is
            // picked instead.
            if (parameters.isOnlyDismounts || (parameters.isMechanized && ProjectileQueries.RollToTargetDismounts(this, projValues)))
            {
                var dismountIT = dismounts.ClaimIndividualTarget();
                if (NullChecks.IsNotNull(dismountIT)) return dismountIT;
            }
            return units.GetRandom();
        }
        //===========================================================================================

        public void Kill()
        {
            // The count is captured first because each KillUnit call lowers unitCount. Each call
            // applies just enough damage to drop one unit.
            var uCount = unitCount;
            for (int i = 0; i < uCount; i++)
            {
                damage.KillUnit();
            }
        }
        public void Die(PlatoonDeathEventData pded)
        {
            RemovePlt(pded);
        }
        public void Remove(bool isServiceRemoval = true)
        {
            // A service removal is recorded as Removed. Otherwise it is recorded as Retreated.
            var pded = new PlatoonDeathEventData(isServiceRemoval ? ePltEOLState.Removed : ePltEOLState.Retreated, platoon);
            RemovePlt(pded);
        }
        public void Undeploy()
        {
            var pded = new PlatoonDeathEventData(ePltEOLState.Undeployed, platoon);
            if (isCompany)
            {
                // The loop ends only if each slave's Undeploy removes that slave from slavePlts.
                // Slaves are undeployed before their leader.
                while (platoon.leaderModule.slavePlts.Count > 0)
                {
                    platoon.leaderModule.slavePlts[0].Undeploy();
                }
            }
            RemovePlt(pded);
        }
        private void RemovePlt(PlatoonDeathEventData pded)
        {
            if (isBeingRemoved) return;
            isBeingRemoved = true;

            // The removal event fires before the units are stripped, so listeners still see the
            // full platoon.
            events.OnPlatoonRemoved(pded);
            foreach (var unit in this.units)
            {
                unitManager.RemoveUnit(unit);
                events.OnUnitRemoved(unit, null);
            }
            if (pltLabel != null)
            {
                Destroy(pltLabel.gameObject);
                pltLabel = null;
            }
            // Unsubscribing here stops a later scene unload from reaching a destroyed platoon.
            MapLoadingController.SceneUnloading -= SceneUnloadingHandler; 
            StopAllCoroutines();
            Destroy(gameObject);
            isNotNull = false;
        }

        public void Teleport(Vector3 pos)
        {
            // Keeps the current rotation. Telerotate does the reverse and keeps the current
            // position.
            Teleport(pos, rotation);
        }
        public void Telerotate(Quaternion rot)
        {
            Teleport(position, rot);
        }
        public void Teleport(Vector3 pos, Quaternion rot)
        {
            // Move effects are hidden for the jump and shown again afterwards. The cache is
            // refreshed before anchor.Update, so the anchor works from the new pose. Each unit is
            // then snapped onto its formation point by its index in the platoon.
            units.ForEach(u => u.moveEffects.Hide());
            movement.Teleport(pos, rot);
            UpdateCachedValues();
            anchor.Update();
            units.ForEach(u => {
                var fp = anchor.GetFormationPoint(u.indexInPlt);
                u.SetPosRot(fp.position, fp.rotation, true);
            });
            units.ForEach(u => u.moveEffects.Show());
            events.OnTeleported();
        }

        //============================================================================================
        public Vector3 GetPosition()
        {
            // Returns the cached, possibly aligned position, not the live mover position.
            return cachedPosition;
        }
        public float DistanceTo(Vector3 position)
        {
            // Measures only the horizontal distance between the cached position and the given
            // point.
            return WPUtils.HorizontalDistance(cachedPosition, position);
        }
        private void OnDrawGizmos()
        {
            Visualizer.primitives(eVisType.Gizmo).Point(positionXZ, Color.red, 7f);
            GizmoText.DrawText(platoon.name, positionXZ, Color.green, 14, 24f);
        }
    }
}
