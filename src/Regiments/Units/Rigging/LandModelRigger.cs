/*
 * Builds the transform hierarchy for a land unit from its source model. Each present part is
 * rigged into its own folder, then parented into hull, turret, cupola and mantlet branches under a
 * new root. Weapons are attached through RigUtils using one shared assembly record. Optional parts
 * are probed with PartExists first and stay null when absent, so every later step null-checks them
 * except radar. The root is returned inactive.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class LandModelRigger : ModelRiggerBase {
        public GameObject Rig(string unitName, GameObject sourceMesh, UnitLandMPSVisualRig visualRig) {
            this.unitName = unitName;
            // Every PartExists check below searches this list, so it must be filled first.
            childObjects = sourceMesh.transform.GetAllChildGOs();

            GameObject hull = RigUnderFolder(ModelPart.hull);
            // The chassis folder sits at the hull's position and holds wheels and tracks together.
            GameObject chassis = RigUnderFolder(ModelPart.eModelPart.chassis, hull.transform.position, ModelPart.wheel, ModelPart.tracks); 
            GameObject turret = ModelPart.PartExists(ModelPart.turret, childObjects) ? RigUnderFolder(ModelPart.turretTemplate) : null;
            // The flip adds 180 degrees about the turret's local Y on top of its rigged rotation.
            if(turret != null && visualRig.flipTurretAcrossY) turret.transform.localRotation *= Quaternion.Euler(0,180,0);
            GameObject cupola = ModelPart.PartExists(ModelPart.cupola, childObjects) ? RigUnderFolder(ModelPart.cupolaTemplate) : null;
            GameObject cupola2 = ModelPart.PartExists(ModelPart.cupola_2, childObjects) ? RigUnderFolder(ModelPart.cupola2Template) : null;
            
            if(visualRig.drawExtras && ModelPart.PartExists(ModelPart.extras, childObjects)) {
                GameObject extras = RigUnderFolder(ModelPart.extras);
                // Parented to the turret, or to the hull when the model has no turret part.
                extras.transform.SetParent(turret != null ? turret.transform : hull.transform);
            }

            GameObject armament;
            GameObject atgm = null;

            // Copy of the gun template, so adding a part never changes the shared template.
            ModelPart[] gunAssembly = ModelPart.gunTemplate.ToArray();
            // With bmp3Hack set, the ATGM end part is rigged inside the gun assembly and no ATGM
            // folder is made, so atgm stays null and gets no attachment.
            if(visualRig.bmp3Hack) {
                List<ModelPart> smp = gunAssembly.ToList();
                smp.Add(ModelPart.ATGM_end);
                gunAssembly = smp.ToArray();
            } else {
                // Either the ATGM body or its end part is enough to rig the whole ATGM template.
                atgm = (ModelPart.PartExists(ModelPart.ATGM, childObjects) || ModelPart.PartExists(ModelPart.ATGM_end, childObjects)) ? RigUnderFolder(ModelPart.atgmTemplate) : null;
            }
            
            GameObject mg = ModelPart.PartExists(ModelPart.MG, childObjects) ? RigUnderFolder(ModelPart.mgTemplate) : null;
            GameObject mg2 = ModelPart.PartExists(ModelPart.MG_2, childObjects) ? RigUnderFolder(ModelPart.mg2Template) : null;
            GameObject coax = ModelPart.PartExists(ModelPart.coax, childObjects) || ModelPart.PartExists(ModelPart.coax_end, childObjects) ? RigUnderFolder(ModelPart.coaxTemplate) : null;
            
            GameObject radar = ModelPart.PartExists(ModelPart.radar, childObjects) ? RigUnderFolder(ModelPart.radar) : null;

            GameObject mantlet = ModelPart.PartExists(ModelPart.mantlet, childObjects) ? RigUnderFolder(ModelPart.mantlet) : null;
            // With a mantlet, the gun is nested inside it and the mantlet becomes the armament, so
            // attaching it carries the gun along; without a mantlet, the gun assembly is the
            // armament.
            if(mantlet != null) {
                GameObject mG = RigUnderFolder(gunAssembly);
                mG.transform.SetParent(mantlet.transform);
                armament = mantlet;
            } else {
                armament = RigUnderFolder(gunAssembly);
            }

            GameObject riggedObject = new GameObject(unitName + "_Rig");
            hull.transform.SetParent(riggedObject.transform);
            chassis.transform.SetParent(riggedObject.transform);
            if(turret != null) turret.transform.SetParent(hull.transform);
            if(cupola != null) cupola.transform.SetParent(turret != null ? turret.transform : hull.transform);
            if(cupola2 != null) cupola2.transform.SetParent(turret != null ? turret.transform : hull.transform);

            // One record of the rigged parent candidates is shared by every weapon attach; its
            // gunAssembly is the armament, which is the mantlet when one exists.
            RigUtils.WeaponAttachAssembly wa = new RigUtils.WeaponAttachAssembly {
                hull = hull, 
                turret = turret, 
                cupola = cupola, 
                cupola_2 = cupola2, 
                gunAssembly = armament
            };

            if(armament != null) RigUtils.AttachWeapon(armament, wa, unitName, visualRig.gunAttachment);
            if(atgm != null) RigUtils.AttachWeapon(atgm, wa, unitName, visualRig.atgmAttachment);
            if(mg != null) RigUtils.AttachWeapon(mg, wa, unitName, visualRig.mgAttachment);
            if(mg2 != null) RigUtils.AttachWeapon(mg2, wa, unitName, visualRig.mg2Attachment);
            if(coax != null) RigUtils.AttachWeapon(coax, wa, unitName, visualRig.coaxAttachment);
            
            if(radar != null) {
				// The radar turns at a fixed 0.33 speed, not a rig setting, and is carried by the
				// turret.
				PartRotation pr = radar.AddComponent<PartRotation>();
				pr.rotationSpeed = 0.33f;
                radar.transform.SetParent(turret.transform);
            }
            
            // Clutter
            if(visualRig.clutter != null) {
                List<GameObject> c_t = ModelPart.FindGOs(ModelPart.clutter_turret, visualRig.clutter);
                List<GameObject> c_h = ModelPart.FindGOs(ModelPart.clutter_hull, visualRig.clutter);
                // Turret clutter goes on the turret, or on the cupola when there is no turret;
                // with neither, it is not rigged.
                if (c_t != null && (cupola != null || turret != null)) {
                    Transform t = turret == null ? cupola.transform : turret.transform;
                    GameObject c_turret = RigUnderFolder(ModelPart.eModelPart.clutter_turret, t.position, ModelPart.clutter_turret);
                    c_turret.transform.SetParent(t);
                }
                if (c_h != null) {
                    // The hull clutter folder reuses the hull part type and is placed at the
                    // hull's position.
                    GameObject c_hull = RigUnderFolder(ModelPart.eModelPart.hull, hull.transform.position, ModelPart.clutter_hull);
                    c_hull.transform.SetParent(hull.transform);
                }
            }
            
            // Decals run after the hierarchy is built, so each one can choose among the rigged
            // hull, turret and armament.
            RigDecals(hull, turret, armament, visualRig);

            // When RigUnderFolder returns null, glass is skipped; otherwise it goes under the
            // marker that glassAttach names inside the new rig.
            GameObject m_glass = RigUnderFolder(ModelPart.glass);
            if(m_glass != null) {
                m_glass.transform.SetParent(ModelPartMarker.FindGO(riggedObject, visualRig.glassAttach).transform);
            }

            riggedObject.SetActive(false);
            return riggedObject;
        }

        /// <summary>
        /// Each of the three decal slots is rigged only if the model has it, and each uses its own
        /// attachment setting to pick its parent.
        /// </summary>
        protected void RigDecals(
            GameObject riggedHull, 
            GameObject riggedTurret,
            GameObject gunAssembly,
            UnitLandMPSVisualRig visualRig) {
            
            if(ModelPart.PartExists(ModelPart.decal1, childObjects)) {
                RigUnderFolder(ModelPart.decal1).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal1_Attachment));
            }
            if(ModelPart.PartExists(ModelPart.decal2, childObjects)) {
                RigUnderFolder(ModelPart.decal2).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal2_Attachment));
            }
            if(ModelPart.PartExists(ModelPart.decal3, childObjects)) {
                RigUnderFolder(ModelPart.decal3).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal3_Attachment));
            }
        }
    }
}
