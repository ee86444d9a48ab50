/*
 * Builds a complete unit GameObject from the platoon's UnitParameters. It creates a root object,
 * instantiates the visual rig template under it (pooled or plain) and spawns vehicle crews. It
 * then adds UnitCore and places it on the terrain. The movement, death, visual and weapon rigs add
 * their components to a shared list, and shake, trench, move-effects and squad parts are added
 * depending on the unit archetype. Every listed component is then wired to one shared UnitNexus by
 * CacheLinks. The caller must run FinalizeInit on the returned unit afterwards, which calls Init
 * on the components once all links exist.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Units.WeaponSystems;
using UnityEngine;

namespace meldefen.Regiments.Units {
    /// <summary>
    /// Now used to do all the work of assembling a Unit based on UnitParameters and then destructing it without deleting itself.
    /// </summary>
    public class UnitConstructor {
        /// <summary>
        /// Static switch read by every constructor: when true the visual rig instance comes from
        /// PoolsManager, otherwise from a plain GameObject.Instantiate.
        /// </summary>
        public static bool USE_VISRIG_POOLS = false;
        /// <summary>
        /// Reference bag filled while one unit is built: the rigs receive it in AddRigsComponents
        /// and may assign fields, and CacheLinks later copies every field onto each linked
        /// component. Fields stay null when the archetype does not produce them; for example the
        /// rotor objects are only looked up for helos, and turretGO stays null when neither a
        /// turret nor a cupola marker exists.
        /// </summary>
        public class UnitNexus {
            public PlatoonCore platoon; public UnitCore unit; public UnitMovementController movement;
            public UnitWeaponSystem weaponSys; public IShakeController shake;
            public MoveEffectsController moveEffects; public UnitTrench trench;
            public Dismounts.BoidSquad squad;
            public GameObject hullGO, turretGO, mainRotorGO, tailRotorGO;
            public BoxCollider hullCollider, turretCollider;
        }
        
        private UnitParameters parameters;
        private PlatoonCore platoon;
        private ePltMode pltMode;
        /// <summary>
        /// Holds the components created during one MakeUnit call; the rigs append to it by ref, and
        /// it is emptied once linking is done, so one constructor can build several units one after
        /// another.
        /// </summary>
        private List<UnitBaseClass> componentsToLink;

        /// <summary>
        /// Validates up front and throws a UnityException if the parameters or their visual rig are
        /// missing, so MakeUnit can use both without checks.
        /// </summary>
        public UnitConstructor(PlatoonCore platoon, UnitParameters parameters, ePltMode pltMode) {
            this.platoon = platoon;
            this.parameters = parameters;
            this.pltMode = pltMode;

            if(parameters == null) {
                throw new UnityException($"UnitConstructionException: {platoon.name} UnitParameters is null");
            }
            if(parameters.visualRig == null) {
                throw new UnityException($"UnitConstructionException: {parameters.name} VisualRig is null");
            }
        }

        /// <summary>
        /// Returns a unit whose components are linked but not yet initialized. idInPlt is only used
        /// to pick this unit's share of the weapons-squad boids.
        /// </summary>
        public UnitCore MakeUnit(string IDstring, Vector3 pos, Quaternion rot, Transform parent, int idInPlt) {
            componentsToLink = new List<UnitBaseClass>();

            // Create the root Unit GO
            GameObject unitGO = new GameObject($"{platoon.parameters.displayName}_Core_{IDstring}");
            // The root keeps identity rotation here; its real position and rotation are applied
            // later through InitPosRot, once the visuals and UnitCore exist.
            unitGO.transform.SetParent(parent);
            unitGO.transform.rotation = Quaternion.identity;
            
            // Unit visualisation
            parameters.visualRig.UpgradeReadiness(true);
            GameObject visInst = USE_VISRIG_POOLS
                ? PoolsManager.Instantiate(parameters.visualRig.template)
                : GameObject.Instantiate(parameters.visualRig.template);
            // The instance is activated and given unit scale and identity rotation before being
            // parented, so it starts out aligned with the root's identity rotation.
            visInst.SetActive(true);
            visInst.name = $"{platoon.parameters.displayName}_Rig_{IDstring}";
            visInst.transform.localScale = Vector3.one;
            visInst.transform.rotation = Quaternion.identity;
            visInst.transform.SetParent(unitGO.transform);

            // Layer assignment is per GameObject, so only the root and the rig's top object are
            // moved to this layer here.
            unitGO.layer = GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET;
            visInst.layer = GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET;
            
            // Crew rig choice falls through three levels: the platoon's own rig, then the task
            // force's rig, then the visual rig's default. In NBC mode the nbc_ variants are used
            // instead.
            if(GameQueries.isNBC) {
                if(platoon.nbc_vehCrewBoidRig != null) {
                    parameters.visualRig.SpawnCrews(visInst, platoon.nbc_vehCrewBoidRig);
                } else if (platoon.taskForce != null) {
                    parameters.visualRig.SpawnCrews(visInst, platoon.taskForce.parameters.nbc_vehCrewBoidRig);
                } else {
                    parameters.visualRig.SpawnCrews(visInst);
                }
            } else {
                if(platoon.vehCrewBoidRig != null) {
                    parameters.visualRig.SpawnCrews(visInst, platoon.vehCrewBoidRig);
                } else if (platoon.taskForce != null) {
                    parameters.visualRig.SpawnCrews(visInst, platoon.taskForce.parameters.vehCrewBoidRig);
                } else {
                    parameters.visualRig.SpawnCrews(visInst);
                }
            }
            
            // At this point, unit's "core" is ready to be made and setup. Do that first and cache a few references.
            UnitCore unitCore = unitGO.AddComponent<UnitCore>();
            unitCore.platoon = platoon;
            unitCore.visTemplateInstance = visInst;

            // Helos are lifted 8 above the aligned ground position, and other archetypes use the
            // aligned position with false. The adjusted pos is also the spawn point passed to the
            // squad later.
            if(parameters.unitArchetype == UnitParameters.eUnitArchetype.Helo) {
                pos = MapHeightQueries.GetAlignedPosition(pos) + Vector3.up * 8f;
            } else {
                pos = MapHeightQueries.GetAlignedPosition(pos, false);
            }

            // Adding the core to the list means CacheLinks gives it the same nexus references as
            // every other unit component.
            unitCore.InitPosRot(pos, rot);
            componentsToLink.Add(unitCore); // This means it will have relevant cached transforms setup

            /*** UNIT NEXUS | SETUP ***/
            UnitNexus nexus = new UnitNexus();
            nexus.unit = unitCore;
            nexus.platoon = platoon;
            // Must run after the visual instance is parented under the root, because the markers
            // are searched for in the unitCore hierarchy.
            SetupNexusGORefs(nexus, unitCore);
            
            // Its Init(unit) is deferred to FinalizeInit.
            unitGO.AddComponent<UnitMPIUpdater>();
            
            /*** END OF CORE SETUP ***/
            
            // Movement setup
            parameters.movementRig.AddRigsComponents(unitCore, nexus, ref componentsToLink, parameters.unitArchetype);
            // Weapons setup
            if(parameters.deathRig != null)
                parameters.deathRig.AddRigsComponents(unitCore, nexus, ref componentsToLink, parameters.unitArchetype);
            // The movement rig is called unconditionally, while the death and weapon rigs only run
            // when they are set. Linking happens after all of them, so every component sees the
            // final nexus whatever order the rigs fill it in.
            parameters.visualRig.AddRigsComponents(unitCore, nexus, ref componentsToLink);
            if(parameters.weaponRig != null)
                parameters.weaponRig.AddRigsComponents(unitCore, nexus, ref componentsToLink, parameters.unitArchetype);

            /*** Shake Controller ***/
            if(parameters.unitArchetype == UnitParameters.eUnitArchetype.Land) {
                // Land units get UnitShakeController and Static units get
                // UnitStaticShakeController; Helo and Squad units get none, so nexus.shake stays
                // null for them.
                var shakeCtrl = unitCore.gameObject.AddComponent<UnitShakeController>();
                nexus.shake = shakeCtrl;
                componentsToLink.Add(shakeCtrl);
            } else if(parameters.unitArchetype == UnitParameters.eUnitArchetype.Static) {
                var shakeCtrl = unitCore.gameObject.AddComponent<UnitStaticShakeController>();
                nexus.shake = shakeCtrl;
                componentsToLink.Add(shakeCtrl);
            }
            
            /*** Trench ***/
            if(parameters.unitArchetype != UnitParameters.eUnitArchetype.Helo && parameters.unitArchetype != UnitParameters.eUnitArchetype.Squad) {
                // Every archetype except Helo and Squad gets a trench.
                var trench = unitCore.gameObject.AddComponent<UnitTrench>();
                nexus.trench = trench;
                componentsToLink.Add(trench);
            }
            
            /*** Move Effects ***/
            if(parameters.unitArchetype != UnitParameters.eUnitArchetype.Static && parameters.unitArchetype != UnitParameters.eUnitArchetype.Squad) {
                // The move-effects controller is looked up in the unit hierarchy, which includes
                // the visual rig instance. It is bound to this unit and allowed to sample.
                MoveEffectsController effectsController = unitCore.gameObject.GetComponentInChildren<MoveEffectsController>();
                effectsController.allowSampling = true;
                effectsController.SetUnit(unitCore);
            }
            
            /*** Squad: part 1, spawn BoidSquad and BoidWeaponSystem ***/
            if(platoon.parameters.squadRig != null) {
                // Setup Squad's Weapon System
                var squadWeaponSys = unitGO.AddComponent<BoidWeaponSystem>();
                // The squad's weapon system is initialized and registered with the platoon's
                // weapons before the squad that uses it is created.
                squadWeaponSys.Init(unitCore);
                platoon.weapons.RegisterWS(squadWeaponSys);

                // A platoon that is only dismounts gets an infantry squad; otherwise it gets a
                // mechanized squad. The squad is also added to the platoon's dismount squad list.
                nexus.squad = !platoon.parameters.isOnlyDismounts ? new Dismounts.BoidSquadMech(unitCore, squadWeaponSys) : new Dismounts.BoidSquadInf(unitCore, squadWeaponSys);
                platoon.dismounts.dismSquads.squads.Add(nexus.squad);
            }

            // Link the newly created components with each other via UnitNexus.
            componentsToLink.ForEach(c => CacheLinks(c, nexus));
            componentsToLink.Clear();
            // Nexus setup END
            
            /*** Squad: part 2, Populate with boids, make List of SquadRigs to use ***/
            if(platoon.parameters.squadRig != null) {
                // ToList copies the boid collection, so the weapon-squad boids added below do not
                // change the shared parameters.
                var boidList = platoon.parameters.squadRig.boids.ToList();
                
                if(platoon.parameters.hasWpnSquad) {
                    var wpnBoids = platoon.parameters.weaponsSquadRig.boids;
                    // Weapon-squad boids are split across the platoon's units in slices of
                    // ceil(count / maxUnitCount). For example, with 7 boids and 3 units the slice
                    // is 3: unit 0 takes 0–2, unit 1 takes 3–5 and unit 2 takes only 6. A slice
                    // past the end of the list is simply empty.
                    int wsUnitBite = Mathf.CeilToInt((float)wpnBoids.Count / platoon.parameters.maxUnitCount);
                    int start = wsUnitBite * idInPlt;
                    var wsBoidBite = wpnBoids.Skip(start).Take(wsUnitBite).ToList();

                    boidList.AddRange(wsBoidBite);
                }

                // Boids spawn at the terrain-adjusted pos. Setting hasSquad lets
                // UnitCore.SetPosRot move the boids along with the unit.
                nexus.squad.Populate(boidList, pos, rot, pltMode == ePltMode.Special);
                unitCore.hasSquad = true;
            }

            return unitCore;
        }

        /// <summary>
        /// Calls Init on every UnitBaseClass found in the hierarchy, including components that came
        /// with the visual template, and then initializes the MPI updaters with the unit. Call it
        /// only after MakeUnit, since Init relies on the links CacheLinks set.
        /// </summary>
        public void FinalizeInit(UnitCore unit) {
            foreach(var ubc in unit.GetComponentsInChildren<UnitBaseClass>()) {
                ubc.Init();
            }
            foreach(var mpiUpd in unit.GetComponentsInChildren<UnitMPIUpdater>()) {
                mpiUpd.Init(unit);
            }
        }

        /// <summary>
        /// Setup all GameObject references for the Nexus
        /// </summary>
        protected void SetupNexusGORefs(UnitNexus nexus, UnitCore unitCore) {
            // Variable model part is used as hull location marker only.
            if(parameters.unitArchetype == UnitParameters.eUnitArchetype.Land || parameters.unitArchetype == UnitParameters.eUnitArchetype.Static) {
                // The hull marker is required here, because its BoxCollider is read without a
                // check. The turret falls back to the cupola marker, and a turret collider is only
                // taken when one of the two is found.
                nexus.hullGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.hull);
                nexus.hullCollider = nexus.hullGO.GetComponent<BoxCollider>();
                
                nexus.turretGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.turret);
                if(nexus.turretGO == null) nexus.turretGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.cupola);
                if(nexus.turretGO != null) nexus.turretCollider = nexus.turretGO.GetComponent<BoxCollider>();
            } else if (parameters.unitArchetype == UnitParameters.eUnitArchetype.Helo) {
                // Helos look up the hull and both rotors, and the hull's box collider serves as
                // both hull and turret collider.
                nexus.hullGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.hull);
                nexus.mainRotorGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.rotor_main);
                nexus.tailRotorGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.rotor_tail);
                nexus.hullCollider = nexus.turretCollider = nexus.hullGO.GetComponent<BoxCollider>();
            } else {
                // Any other archetype uses the root object itself as the hull, and its BoxCollider
                // (if any) as both colliders.
                nexus.hullGO = unitCore.gameObject;
                nexus.hullCollider = nexus.turretCollider = nexus.hullGO.GetComponent<BoxCollider>();
            }
        }
        
        /// <summary>
        /// Null entries are skipped. Every other component receives the root transform as
        /// mainTransform plus every nexus reference, including those that are null for this
        /// archetype.
        /// </summary>
        private void CacheLinks(UnitBaseClass unitComp, UnitNexus nexus) {
			if(unitComp == null) {
				return;
			}

            unitComp.mainTransform = nexus.unit.transform;
            
			unitComp.platoon = nexus.platoon;
			unitComp.unit = nexus.unit;
			unitComp.movement = nexus.movement;
			unitComp.weaponSys = nexus.weaponSys;
			unitComp.shake = nexus.shake;
            unitComp.moveEffects = nexus.moveEffects;
			unitComp.trench = nexus.trench;
			unitComp.squad = nexus.squad;
			
			unitComp.hullGO = nexus.hullGO;
			unitComp.turretGO = nexus.turretGO;
			unitComp.mainRotorGO = nexus.mainRotorGO;
			unitComp.tailRotorGO = nexus.tailRotorGO;
			unitComp.hullCollider = nexus.hullCollider;
			unitComp.turretCollider = nexus.turretCollider;
		}
    }
}
