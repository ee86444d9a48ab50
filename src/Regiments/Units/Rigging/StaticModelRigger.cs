/*
 * Turns a model's flat child objects into a parented rig. The hull is the root, the turret sits
 * under the hull, and the cupola and extras sit under the turret, or under the hull when there is
 * none. Glass goes under a marker chosen by the visual rig, and guns, ATGM and MG are attached
 * through RigUtils. Rig sets the inherited unitName and childObjects before any RigUnderFolder
 * call, and RigDecals reads childObjects, so RigDecals is only valid after Rig has set them. The
 * finished rig is returned inactive under a new object named after the unit.
 */
using System.Linq;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    public class StaticModelRigger : ModelRiggerBase
    {
        public GameObject Rig(string unitName, GameObject sourceMesh, UnitStaticMPSVisualRig visualRig)
        {
            this.unitName = unitName;
            childObjects = sourceMesh.transform.GetAllChildGOs();

            // Unlike the turret, cupola, ATGM, MG and radar, the hull is rigged without an
            // existence check.
            GameObject hull = RigUnderFolder(ModelPart.hull);

            GameObject turret = null;
            if (ModelPart.PartExists(ModelPart.turret, childObjects))
            {
                turret = RigUnderFolder(ModelPart.turretTemplate);
            }
            GameObject cupola = null;
            if (ModelPart.PartExists(ModelPart.cupola, childObjects))
            {
                cupola = RigUnderFolder(ModelPart.cupolaTemplate);
            }

            // Extras are parented to the turret, or to the hull when the model has no turret
            // part.
            if (visualRig.drawExtras)
            {
                if (ModelPart.PartExists(ModelPart.extras, childObjects))
                {
                    RigUnderFolder(ModelPart.extras).transform.SetParent(turret != null ? turret.transform : hull.transform);
                }
            }

            GameObject gunAssembly = null;
            // When a mantlet exists, the gun parts are rigged under it and the mantlet serves as
            // the gun assembly, so the gun follows the mantlet's transform. Otherwise the gun
            // parts alone form the assembly.
            ModelPart[] gunTemplate = ModelPart.gunTemplate.ToArray();
            if (ModelPart.PartExists(ModelPart.mantlet, childObjects))
            {
                GameObject mantletPart = RigUnderFolder(ModelPart.mantlet);
                RigUnderFolder(gunTemplate).transform.SetParent(mantletPart.transform);
                gunAssembly = mantletPart;
            }
            else
            {
                gunAssembly = RigUnderFolder(gunTemplate);
            }

            GameObject ATGM = null;
            if (ModelPart.PartExists(ModelPart.ATGM, childObjects))
            {
                ATGM = RigUnderFolder(ModelPart.atgmTemplate);
            }

            GameObject MG = null;
            if (ModelPart.PartExists(ModelPart.MG, childObjects))
            {
                MG = RigUnderFolder(ModelPart.mgTemplate);
            }

            GameObject radar = null;
            if (ModelPart.PartExists(ModelPart.radar, childObjects))
            {
                radar = RigUnderFolder(ModelPart.radar);
            }

            // Parenting starts only here, after every part has been rigged, under a new root named
            // unitName plus "_Rig".
            GameObject result = new GameObject(unitName + "_Rig");
            hull.transform.SetParent(result.transform);
            if (turret != null)
                turret.transform.SetParent(hull.transform);

            if (cupola != null)
                cupola.transform.SetParent(turret != null ? turret.transform : hull.transform);

            // Weapons are attached only after the hull, turret and cupola are parented, so the
            // assembly passed to RigUtils describes the finished hierarchy. cupola_2 is left null
            // here.
            RigUtils.WeaponAttachAssembly weaponAssembly = new RigUtils.WeaponAttachAssembly()
            {
                hull = hull,
                turret = turret,
                cupola = cupola,
                cupola_2 = null,
                gunAssembly = gunAssembly
            };

            if (gunAssembly != null)
                RigUtils.AttachWeapon(gunAssembly, weaponAssembly, unitName, visualRig.gunAttachment);

            if (ATGM != null)
                RigUtils.AttachWeapon(ATGM, weaponAssembly, unitName, visualRig.atgmAttachment);

            if (MG != null)
                RigUtils.AttachWeapon(MG, weaponAssembly, unitName, visualRig.mgAttachment);

            if (radar != null)
            {
                PartRotation pr = radar.AddComponent<PartRotation>();
                pr.rotationSpeed = 0.33f;
                radar.transform.SetParent(turret.transform);
            }

            // Decals are rigged after the gun assembly exists, because the hull, the turret or the
            // gun may be their parent.
            RigDecals(hull, turret, gunAssembly, visualRig);

            // Unlike the other optional parts, glass skips the PartExists check and relies on the
            // null test below.
            GameObject glass = RigUnderFolder(ModelPart.glass);

            if (glass != null)
            {
                glass.transform.SetParent(
                    ModelPartMarker.FindGO( result, visualRig.glassAttach, true).transform
                    );
            }

            // The rig is handed back deactivated, so it stays hidden until a caller activates it.
            result.SetActive(false);
            return result;
        }

        /// <summary>
        /// Rigs up to three decal parts, each only if it is present in childObjects. Each one is
        /// parented to the hull, turret or gun assembly, as picked by SelectDecalTransform from
        /// that decal's attachment setting.
        /// </summary>
        protected void RigDecals(GameObject riggedHull, GameObject riggedTurret, GameObject gunAssembly, UnitStaticMPSVisualRig visualRig)
        {
            if (ModelPart.PartExists(ModelPart.decal1, childObjects))
            {
                RigUnderFolder(ModelPart.decal1).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal1_Attachment));
            }

            if (ModelPart.PartExists(ModelPart.decal2, childObjects))
            {
                RigUnderFolder(ModelPart.decal2).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal2_Attachment));
            }

            if (ModelPart.PartExists(ModelPart.decal3, childObjects))
            {
                RigUnderFolder(ModelPart.decal3).transform.SetParent(
                    SelectDecalTransform(riggedHull, riggedTurret, gunAssembly, visualRig.decal3_Attachment));
            }
        }
    }
}
