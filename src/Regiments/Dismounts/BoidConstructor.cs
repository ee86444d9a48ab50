/*
 * Builds soldier figures for one unit from one parameter set. The constructor picks the visual
 * rig: NBC, alternate or default. MakeBoid takes a pooled model instance and creates the core,
 * anims, trench and draw parts. It gathers them with the model's animator and MPI updater in a
 * BoidNexus, then copies every link into each part. Finally it initialises the parts in a fixed
 * order, attaches weapons and registers the core for batch updates. BoidSquad.Populate creates one
 * constructor per figure.
 */
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Units.WeaponSystems;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidConstructor
    {
        protected UnitBoidParameters boidParameters;
        protected BoidVisualRig visualRig;
        protected PlatoonCore platoon;
        protected UnitCore unit;
        protected UnitSquadRig squadRig;
        
        /// <summary>
        /// This is a temporary holder used only while wiring one figure. It has no visual rig
        /// field, so CacheLinks takes the rig from the constructor.
        /// </summary>
        public class BoidNexus
        {
            [HideInInspector]  public BoidCore core;
            [HideInInspector]  public BoidAnims anims;
            [HideInInspector]  public BoidTrench trench;
            [HideInInspector]  public BoidDrawController draw;
            [HideInInspector]  public BoidMPIUpdater mpi;
            [HideInInspector]  public BoidAnimator animator;
            [HideInInspector]  public UnitCore unit;
            [HideInInspector]  public PlatoonCore platoon;
        }

        public BoidConstructor(UnitCore unit, UnitBoidParameters boidParameters)
        {
            this.boidParameters = boidParameters;
            this.unit = unit;
            this.platoon = unit.platoon;
            this.squadRig = unit.platoon.parameters.squadRig;
            // The NBC rig is used only in an NBC game and only when it exists. Otherwise the
            // alternate rig is used if the decal parameters ask for it and it exists; the default
            // rig is the final fallback.
            if (GameQueries.isNBC && squadRig.boidNBCVisualRig != null)
            {
                this.visualRig = squadRig.boidNBCVisualRig;
            }
            else
            {
                if (unit.platoon.decalParams.useAlternativeBoidModels && squadRig.boidAltVisualRig != null)
                {
                    this.visualRig = squadRig.boidAltVisualRig;
                }
                else
                {
                    this.visualRig = squadRig.boidVisualRig;
                }
            }
        }

        public BoidCore MakeBoid(BoidSquad squad, int index)
        {
            this.visualRig.UpgradeReadiness(true);
            // The instance is reset to the origin with identity rotation and no parent before it
            // is activated.
            GameObject model = PoolsManager.Instantiate(visualRig.template, null, true);
            model.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
            model.transform.SetParent(null);
            model.SetActive(true);

            BoidCore core = new BoidCore();
            BoidNexus nexus = new BoidNexus();
            nexus.core = core;

            // Both links must be set before core.Init. Init reads platoon parameters and
            // subscribes to platoon events, and it uses the unit to compute cached positions.
            core.platoon = nexus.platoon = this.platoon;
            core.unit = nexus.unit = this.unit;

            //---
            core.Init(squad, boidParameters, boidParameters.animType, index);
            BoidAnims anims = new BoidAnims();
            nexus.anims = anims;
            BoidTrench trench = new BoidTrench();
            nexus.trench = trench;
            BoidDrawController draw = new BoidDrawController();
            nexus.draw = draw;
            BoidAnimator animator = model.GetComponent<BoidAnimator>();
            nexus.animator = animator;
            BoidMPIUpdater mpiUpdater = model.GetComponent<BoidMPIUpdater>();
            // Init gives the model fresh random material variation values.
            mpiUpdater.Init();
            nexus.mpi = mpiUpdater;

            // Only the four plain parts receive links. The animator and MPI updater are taken from
            // the model's components.
            CacheLinks(core, nexus);
            CacheLinks(anims, nexus);
            CacheLinks(trench, nexus);
            CacheLinks(draw, nexus);

            // The order matters. draw.Init immediately runs Update, which reads core.shouldRender,
            // so the links must already be cached. Registering with the update manager comes last,
            // once the figure is fully wired.
            anims.Init(visualRig, model);
            animator.SetDrawController(draw);
            AddWeapons(core, model);
            draw.Init(model);
            trench.Init(visualRig.trenchPrefab);
            core.Init_ForBatchUpdates(model);

            return core;
        }

        /// <summary>
        /// Every part receives the same instances, including a link to itself. BoidCore relies on
        /// this when it reads core.shouldRender.
        /// </summary>
        private void CacheLinks(BoidBase boidComp, BoidNexus nexus)
        {
            boidComp.core = nexus.core;
            boidComp.anims = nexus.anims;
            boidComp.trench = nexus.trench;
            boidComp.draw = nexus.draw;
            boidComp.mpi = nexus.mpi;
            boidComp.animator = nexus.animator;
            boidComp.unit = nexus.unit;
            boidComp.platoon = nexus.platoon;
            boidComp.visualRig = this.visualRig;
        }

        /// <summary>
        /// Weapon index 0 goes to the right-hand prop and every later index goes to the back prop.
        /// The index also counts inactive entries, so if entry 0 is inactive, entry 1 still goes to
        /// the back. One BoidWeapon is created per attach marker, and all of them share one visual.
        /// For example, two markers give two weapons in both the squad system and the figure's
        /// list. The visual is null when the data has no weapon model.
        /// </summary>
        protected void AddWeapons(BoidCore boid, GameObject boidModel)
        {
            boid.weapons = new List<BoidWeapon>();
            for (int i = 0; i < boidParameters.weapons.Count; i++)
            {
                BoidWeaponData data = boidParameters.weapons[i];
                if (data.isActive)
                {
                    ModelPart attachPoint;
                    if (i == 0)
                    {
                        attachPoint = ModelPart.prop_r;
                    }
                    else
                    {
                        attachPoint = ModelPart.prop_b;
                    }
                    GameObject propGO = ModelPart.FindGO(attachPoint, boidModel);
                    if (propGO == null)
                    {
                        // A missing prop point or an empty marker list stops construction with an
                        // exception.
                        throw new UnityException("Boid Exception: Can't find boid weapon attachement point " + attachPoint.target + " for " + boidModel.name);
                    }
                    GameObject weaponVisual = data.weaponModel != null ? PoolsManager.Instantiate(data.weaponModel, propGO.transform, false) : null;
                    List<ModelPartMarker> attachMarkers = ModelPartMarker.FindMarkers(boidModel, data.attachQuery, true);
                    if (attachMarkers.IsNullOrEmpty())
                    {
                        throw new UnityException("Boid Exception: Failed to find " + data.attachQuery.part + " for " + boidModel.name);
                    }
                    foreach (var marker in attachMarkers)
                    {
                        UnitProjectileSpawner spawner = new UnitProjectileSpawner(data.projectilePrefab, boid.squad.weaponSys, new Transform[] { marker.transform });
                        BoidWeapon weapon = new BoidWeapon(boid, spawner, weaponVisual);
                        boid.squad.weaponSys.AddWeapon(weapon);
                        boid.weapons.Add(weapon);
                    }
                }
            }
        }
    }
}
