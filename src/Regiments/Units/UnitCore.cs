using System;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Units {
    /// <summary>
    /// Root MonoBehaviour for a Unit.
    /// </summary>
    public class UnitCore : UnitBaseClass, IIndividualTarget
    {
        #region Fields
        /// <summary>
        /// Set in Start, after linking, so targeting aims at the turret when one exists and at the
        /// hull otherwise.
        /// </summary>
        private bool hasTurret; // the object that was thought to be a turret is not same as collider. Only happens when there is no turret.

        [NonSerialized] public Vector3 cachedPos;
        [NonSerialized] public Vector3 cachedForward;
        [NonSerialized] public Quaternion cachedRot;
        [NonSerialized] public bool hasSquad;
        #endregion

        #region IndivTarget stuff & derivatives
        bool IIndividualTarget.isValidAsIndividual => true;
        eIndivTargetSubtype IIndividualTarget.subtype => eIndivTargetSubtype.Hard;
        Vector3 IIndividualTarget.position => hasTurret ? turretGO.transform.position : hullGO.transform.position;
        public eSides side => platoon.side;
        public Commanders.Commander commander => platoon.commander;
        public int indexInPlt => platoon.unitManager.IndexOf(this);
        public Vector3 velocity => movement.velocity;
        /// <summary>
        /// Platoon price is shared equally per unit slot. For example, a price of 100 over 3 units
        /// gives 33.
        /// </summary>
        public int indivPrice => Mathf.RoundToInt((float)platoon.parameters.price/platoon.parameters.maxUnitCount);
        public GameObject visTemplateInstance { get; set; }
        #endregion

        /// <summary>
        /// Caches values early so other components reading cachedPos before the first Update get
        /// valid data.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            CacheValues();
        }
        
        private void Start()
        {
            hasTurret = turretGO != null;
        }
        
        /// <summary>
        /// Refreshed every frame so other code can read position and rotation without touching the
        /// transform.
        /// </summary>
        private void Update()
        {
            CacheValues();
        }

        public void CacheValues()
        {
            cachedPos = transform.position;
            cachedForward = transform.forward;
            cachedRot = transform.rotation;
        }
        
        /// <summary>
        /// Should only be used in the initialization of the Unit Core, where the single
        /// purpose is to force the core to a position without needing a MovementController
        /// </summary>
        public void InitPosRot(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
            CacheValues();
        }

        /// <summary>
        /// Unlike InitPosRot, this needs the movement controller to be linked; it forces a recast,
        /// then moves the boids onto the same pose unless told not to.
        /// </summary>
        public void SetPosRot(Vector3 pos, Quaternion rot, bool setBoids = true)
        {
            transform.position = pos;
            transform.rotation = rot;
            movement.UpdateTransform(true);
            CacheValues();

            if(setBoids && hasSquad) squad.boids.ForEach(b => b.SetPosRot(pos, rot));
        }
    }
}
