/*
 * Abstract base that holds the references a unit's components share: core, platoon, movement,
 * weapons, shake, trench, effects, squad, key GameObjects and colliders. Every field is
 * NonSerialized, so Unity neither saves nor restores it; each must be assigned at runtime. The
 * position, forward and rotation properties read cached values from unit, so unit must be set
 * before they are used.
 */
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Units.WeaponSystems;

namespace meldefen.Regiments.Units
{
    public abstract class UnitBaseClass : MonoBehaviour
    {
        [System.NonSerialized]
        public Transform mainTransform;
        [System.NonSerialized]
        public PlatoonCore platoon;
        [System.NonSerialized]
        public UnitCore unit;
        [System.NonSerialized]
        public UnitMovementController movement;
        [System.NonSerialized]
        public UnitWeaponSystem weaponSys;
        [System.NonSerialized]
        public IShakeController shake;
        [System.NonSerialized]
        public UnitTrench trench;
        [System.NonSerialized]
        public MoveEffectsController moveEffects;
        [System.NonSerialized]
        public Dismounts.BoidSquad squad;

        [System.NonSerialized]
        public GameObject hullGO;
        [System.NonSerialized]
        public GameObject turretGO;

        [System.NonSerialized]
        public GameObject mainRotorGO;
        [System.NonSerialized]
        public GameObject tailRotorGO;

        [System.NonSerialized]
        public BoxCollider hullCollider, turretCollider;

        /// <summary>
        /// This is an empty hook for subclasses; overrides need not call the base.
        /// </summary>
        public virtual void Init()
        {
        }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// The value comes from UnitCore's cached position rather than this object's Transform; it
        /// throws NullReferenceException while unit is null.
        /// </summary>
        public Vector3 position
        {
            get
            {
                return unit.cachedPos;
            }
        }

        public Vector3 forward
        {
            get
            {
                return unit.cachedForward;
            }
        }

        public Quaternion rotation
        {
            get
            {
                return unit.cachedRot;
            }
        }
    }
}
