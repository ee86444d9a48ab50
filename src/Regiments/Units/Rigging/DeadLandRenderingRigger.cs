/*
 * Builds the rendering for a destroyed land unit in two passes that share the source, the target
 * and the main material. The first pass covers LOD0 and LOD1 with a dead-hull mesh plus turret or
 * cupola and gun meshes. The second covers LOD2 with a simpler hull and an optional turret.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class DeadLandRenderingRigger {
        private GameObject sourceObject;
        private GameObject riggedObject;
        private Material mainMatInstance;

        public DeadLandRenderingRigger(Material mainMatInstance, GameObject sourceObject, GameObject riggedObject) {
            this.mainMatInstance = mainMatInstance;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
        }

        public void Rig() {
            BakeLOD1();
            BakeLOD2();
        }

        protected void BakeLOD1() {
            RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
            baker.AddUPRSetup(
                new UPRSetup(
                        eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, 
                        mainMatInstance));

            baker.BakeByTemplate("hullMesh", ModelPart.hullTemplate_Dead);
                
            // The turret takes precedence: a cupola is baked only when there is no turret, so a
            // model with both gets no cupola mesh at these LODs.
            if(ModelPart.PartExists(ModelPart.turret, sourceObject)) {
                baker.BakeByTemplate("turretMesh", ModelPart.turretTemplate_LOD1);
            } else if(ModelPart.PartExists(ModelPart.cupola, sourceObject)) {
                baker.BakeByTemplate("cupolaMesh", ModelPart.cupolaTemplate);
            }
            
            // Both branches produce gunMesh, and a mantlet wins over a bare gun, baking the gun
            // through the mantlet template.
            if(ModelPart.PartExists(ModelPart.mantlet, sourceObject)) {
                baker.BakeByTemplate("gunMesh", ModelPart.mantletGunTemplate);
            }
            else if(ModelPart.PartExists(ModelPart.gun, sourceObject)) {
                baker.BakeByTemplate("gunMesh", ModelPart.gunTemplate);
            }
        }

        protected void BakeLOD2() {
            RenderingBaker baker = new RenderingBaker(sourceObject, riggedObject);
            baker.AddUPRSetup(
                new UPRSetup(
                        eUPRLODFlags.LOD2, 
                        mainMatInstance));

            baker.BakeByTemplate("hullMesh", ModelPart.hullTemplate_LOD2);
            // LOD2 gets no cupola or gun meshes, only hull and turret.
            if(ModelPart.PartExists(ModelPart.turret, sourceObject)) {
                baker.BakeByTemplate("turretMesh", ModelPart.turretTemplate_LOD2);
            }
        }
    }
}
