/*
 * Bakes the rendering meshes for a rigged static unit from its source model, then adds the
 * post-rigging parts. LOD0 and LOD1 share part-by-part bakes in five material groups: main body
 * with outline, glass, and one for each of three decal slots. LOD2 uses combined hull and turret
 * meshes instead. Each group gets its own RenderingBaker, so a baker only applies the setups added
 * to it in that block.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    public class StaticRenderingRigger
    {
        private GameObject sourceObject;
        private GameObject riggedObject;
        private UnitStaticMPSVisualRig visualRig;

        public StaticRenderingRigger(UnitStaticMPSVisualRig visualRig, GameObject sourceObject, GameObject riggedObject)
        {
            this.visualRig = visualRig;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
        }

        public void Rig()
        {
            BakeLOD0();
            BakeLOD2();

            RigUtils.AddPostRiggingParts(riggedObject, visualRig);
        }

        protected void BakeLOD0()
        {
            eUPRLODFlags lodMask = eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1;
            {
                RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
                // The main material uses sub-mesh 0 with the motion pass on. The outline setup
                // that follows bakes the same parts with the outline flag.
                baker.AddUPRSetup(new UPRSetup(lodMask, visualRig.mainMatInstance, false, 0, true));
                baker.AddUPRSetup(new UPRSetup(lodMask, visualRig.outlineMaterial, true));

                List<ModelPart> partCollection = ModelPart.landTemplate_LOD0.ToList();
                // Extras are baked under the same drawExtras flag that StaticModelRigger uses to
                // rig them.
                if (visualRig.drawExtras)
                {
                    partCollection.Add(ModelPart.extras);
                }

                baker.BakePartsSeparately(partCollection.ToArray());
            }

            {
                RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
                baker.AddUPRSetup(new UPRSetup(lodMask, visualRig.glassMaterial, false, 0, true));
                baker.BakePartsSeparately(ModelPart.glass);
            }

            {
                RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
                // Per-part tangent recalculation is off for decal meshes, so ProcessMesh keeps the
                // tangents copied from the source mesh.
                baker.meshBaker.recalcTangentsPerPart = false;
                baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, visualRig.decal1MatInstance, false));
                baker.BakePartsSeparately(ModelPart.decal1);
            }
            {
                RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
                baker.meshBaker.recalcTangentsPerPart = false;
                baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, visualRig.decal2MatInstance, false));
                baker.BakePartsSeparately(ModelPart.decal2);
            }
            {
                RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
                baker.meshBaker.recalcTangentsPerPart = false;
                baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, visualRig.decal3MatInstance, false));
                baker.BakePartsSeparately(ModelPart.decal3);
            }
        }

        protected void BakeLOD2()
        {
            RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
            baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD2, visualRig.mainMatInstance, false));
            baker.AddUPRSetup(new UPRSetup(eUPRLODFlags.LOD2, visualRig.outlineMaterial, true));

            baker.BakeByTemplate("hullMesh", ModelPart.hullTemplate_LOD2);

            // The hull's combined mesh is always baked. The turret's is baked only when the source
            // model has a turret part.
            if (ModelPart.PartExists(ModelPart.turret, sourceObject))
            {
                baker.BakeByTemplate("turretMesh", ModelPart.turretTemplate_LOD2);
            }
        }
    }
}
