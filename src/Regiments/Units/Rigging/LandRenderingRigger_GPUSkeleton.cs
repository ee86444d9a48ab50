/*
 * Builds the rendering for a land unit by baking meshes from sourceObject into riggedObject, then
 * adds post-rigging parts through RigUtils. Each group of geometry gets its own RenderingBaker
 * with its own material setups: body parts, wheels, tracks, optional machine guns, glass, three
 * decal layers and optional clutter. All bakers share the same source and target objects. The
 * visualRig supplies every material, and its flags decide which parts join the body bake and which
 * are baked on their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units.Rigging
{
    /// <summary>
    /// Holds the rig and the two objects for one rigging pass. Rig is the only public entry point.
    /// </summary>
    public class LandRenderingRigger_GPUSkeleton
    {
        private GameObject sourceObject;
        private GameObject riggedObject;

        private UnitLandMPSVisualRig visualRig;

        public LandRenderingRigger_GPUSkeleton(UnitLandMPSVisualRig visualRig, GameObject sourceObject, GameObject riggedObject)
        {
            this.visualRig = visualRig;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
        }

        /// <summary>
        /// Baking runs before RigUtils.AddPostRiggingParts, so that call receives riggedObject
        /// after every bake has written into it.
        /// </summary>
        public void Rig()
        {
            BakeLOD0();
            RigUtils.AddPostRiggingParts(riggedObject, visualRig);
        }

        protected void BakeLOD0()
        {


            // Body, wheels, tracks and MGs are set up for LOD0 to LOD2. Glass, decals and clutter
            // use decalLODs and get no LOD2 setup.
            eUPRLODFlags mainLODs = eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2;
            eUPRLODFlags decalLODs = eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1;


            // These flags are read once and used twice: to filter the body list here, and further
            // down to decide whether each MG is passed to RigUtils.BakeMG.
            bool useMG1 = visualRig.mgRefSet.isSet;
            bool useMG2 = visualRig.mg2RefSet.isSet;



            RenderingBaker hullRenderingBaker = new RenderingBaker(sourceObject, riggedObject);

            //Main body LODs
            //main LOD0
            hullRenderingBaker.AddUPRSetup(new UPRSetup(usedFlags: mainLODs, material: visualRig.mainMatInstance));
            // Each main-material baker adds a second setup with visualRig.outlineMaterial over the
            // same LODs.
            hullRenderingBaker.AddUPRSetup(new UPRSetup(mainLODs, visualRig.outlineMaterial, true, 0, false));



            // landTemplate_Full builds a fresh array on every read, so ToList gives a private list
            // that RemoveAll and Add can change without affecting later reads of the template.
            List<ModelPart> mainParts = ModelPart.landTemplate_Full.ToList();


            if (useMG1)
            {

                mainParts.RemoveAll(p => RigUtils.GetMGPart(visualRig.mgSetTargetPart).Contains(p));

            }
            if (useMG2)
            {
                mainParts.RemoveAll(p => RigUtils.GetMGPart(visualRig.mg2SetTargetPart).Contains(p));
            }
            // With isRotateByHull, parts whose target is turret are left out of the body bake.
            // Other parts in the list, such as cupola or gun, stay in.
            if (visualRig.isRotateByHull)
            {
                mainParts.RemoveAll(p => p.target == ModelPart.eModelPart.turret);
            }




            // Extras are appended to the same gpubody bake rather than baked on their own.
            if (visualRig.drawExtras)
            {
                mainParts.Add(ModelPart.extras);
            }


            hullRenderingBaker.BakeByTemplate("gpubody", mainParts.ToArray());


            //Wheels and tracks


            RenderingBaker wheelsBaker = new RenderingBaker(sourceObject, riggedObject);
            wheelsBaker.AddUPRSetup(new UPRSetup(usedFlags: mainLODs, material: visualRig.mainMatInstance));
            wheelsBaker.AddUPRSetup(new UPRSetup(mainLODs, visualRig.outlineMaterial, true, 0, false));

            //inverted UVs, need efficiency
            wheelsBaker.BakeWheelsEfficiently(visualRig);

            // Tracks get a separate baker that uses chassisMatInstance instead of the main
            // material, still with the outline setup.
            RenderingBaker chassisBaker = new RenderingBaker(sourceObject, riggedObject);
            chassisBaker.AddUPRSetup(new UPRSetup(usedFlags: mainLODs, material: visualRig.chassisMatInstance));
            chassisBaker.AddUPRSetup(new UPRSetup(mainLODs, visualRig.outlineMaterial, true, 0, false));
            chassisBaker.BakePartsSeparately(ModelPart.tracks);



            //LOD0 MGs
            if (useMG1)
            {
                // The only difference between this call and the next is the last argument, false
                // here for the first MG set and true for the second.
                RigUtils.BakeMG(visualRig, sourceObject, riggedObject, mainLODs, false);
            }
            if (useMG2)
            {
                RigUtils.BakeMG(visualRig, sourceObject, riggedObject, mainLODs, true);
            }



            //Main glass
            RenderingBaker glassBaker = new RenderingBaker(sourceObject, riggedObject);
            // Glass gets a single setup with no outline pass.
            glassBaker.AddUPRSetup(new UPRSetup(usedFlags: decalLODs, material: visualRig.glassMaterial));
            glassBaker.BakePartsSeparately(ModelPart.glass);

            //needed because otherwise decals might sometimes not be used due to z-fighting occlusion happening on drawers level
            //meaning that transparency is important, so decals need to be one after another
            //i.e. the bottom decal, if it won't be transparent, it will be always occliding decals above it

            RenderingBaker decalBaker1 = new RenderingBaker(sourceObject, riggedObject);
            decalBaker1.AddUPRSetup(new UPRSetup(decalLODs, visualRig.decal1MatInstance, false, 0, false));
            // Tangent recalculation per part is turned off for each of the three decal bakes.
            decalBaker1.meshBaker.recalcTangentsPerPart = false;
            decalBaker1.BakePartsSeparately(ModelPart.decal1);




            RenderingBaker decalBaker2 = new RenderingBaker(sourceObject, riggedObject);
            // switchDecals2n3 swaps the decal2 and decal3 materials between this baker and the
            // next, while each baker still bakes its own decal part.
            decalBaker2.AddUPRSetup(new UPRSetup(decalLODs, visualRig.switchDecals2n3 ? visualRig.decal3MatInstance : visualRig.decal2MatInstance, false, 0, false));
            decalBaker2.meshBaker.recalcTangentsPerPart = false;
            decalBaker2.BakePartsSeparately(ModelPart.decal2);


            RenderingBaker decalBaker3 = new RenderingBaker(sourceObject, riggedObject);
            decalBaker3.AddUPRSetup(new UPRSetup(decalLODs, visualRig.switchDecals2n3 ? visualRig.decal2MatInstance : visualRig.decal3MatInstance, false, 0, false));
            decalBaker3.meshBaker.recalcTangentsPerPart = false;
            decalBaker3.BakePartsSeparately(ModelPart.decal3);




            // Clutter is baked only when visualRig.clutter is non-null, using a ClutterMeshBaker
            // built from sourceObject. Each of the two templates pairs the base part with its
            // clutter part.
            if (visualRig.clutter != null)
            {
                RenderingBaker clutterBaker = new RenderingBaker(sourceObject, riggedObject, new ClutterMeshBaker(sourceObject));
                clutterBaker.AddUPRSetup(new UPRSetup(usedFlags: decalLODs, material: visualRig.clutterMat));
                clutterBaker.BakeByTemplate("clutter_turret", ModelPart.turret, ModelPart.clutter_turret);
                clutterBaker.BakeByTemplate("clutter_hull", ModelPart.hull, ModelPart.clutter_hull);
            }



        }


    }
}
