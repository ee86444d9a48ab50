/*
 * Static helpers used while assembling a rigged unit: mip-level requests for streamed textures,
 * adding turret controllers, baking machine-gun renderers, copying extra and attachment-point
 * parts into the template or rigged object, spawning animated crew and parenting weapons to an
 * assembly slot. The placement helpers find their parents through ModelPartMarker queries and
 * throw when a required marker, lookup component or slot is absent, so a partial rig is not left
 * behind silently. BakeMG builds its own RenderingBaker on each call, registers three setups and
 * bakes each machine-gun part separately, so the renderers become components on the rigged
 * object's matching parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Meshing;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;

namespace meldefen.Regiments.Units.Rigging {
    public static class RigUtils {

        public static void RequestHighestMip(Texture2D texture) {
            // A texture without mip streaming gets an error logged, but the request is still set;
            // level 0 is the full-resolution mip.
            if(!texture.streamingMipmaps) {
                Debug.LogError("Requesting mip level for " + texture.name + " with no streaming enabled");
            }
            texture.requestedMipmapLevel = 0;
        }
        public static void RequestLowestMip(Texture2D texture) {
            if(!texture.streamingMipmaps) {
                Debug.LogError("Requesting mip level for " + texture.name + " with no streaming enabled");
            }
            texture.requestedMipmapLevel = 12;
        }

        /// <summary>
        /// Applies one request to the albedo, normal and mask maps together, so all three maps of
        /// the set get the same requested level.
        /// </summary>
        public static void RequestHighestMip(this TextureSet set) {
            RequestHighestMip(set.albedo);
            RequestHighestMip(set.normal);
            RequestHighestMip(set.mask);
        }
        public static void RequestLowestMip(this TextureSet set) {
            RequestLowestMip(set.albedo);
            RequestLowestMip(set.normal);
            RequestLowestMip(set.mask);
        }

        

        public static T AddTurret<T>(GameObject target) where T : UnitTurretController{
            return target.AddComponent<T>();
        }

        public static T AddTurret<T>(GameObject target, ModelPart.eModelPart part) where T : UnitTurretController {
            return ModelPartMarker.AddComponent<T>(target, part, true);
        }

        /// <summary>
        /// Maps the machine-gun material target to the parts to bake; ToGunNTurret is the only case
        /// that yields two parts, and any unlisted value throws ArgumentException.
        /// </summary>
        public static ModelPart[] GetMGPart(UnitModelVisualRigBase.eMGMat mgMat) {
            switch(mgMat) {
                case UnitModelVisualRigBase.eMGMat.ToMG: return ModelPart.MG.AsArray();
                case UnitModelVisualRigBase.eMGMat.ToMG_2: return ModelPart.MG_2.AsArray();
                case UnitModelVisualRigBase.eMGMat.ToGun: return ModelPart.gun.AsArray();
                case UnitModelVisualRigBase.eMGMat.ToATGM: return ModelPart.ATGM.AsArray();
                case UnitModelVisualRigBase.eMGMat.ToGunNTurret: return new ModelPart[] { ModelPart.gun, ModelPart.turret };
                case UnitModelVisualRigBase.eMGMat.ToCoax: return ModelPart.coax.AsArray();
            }
            throw new System.ArgumentException();
        }

        public static void BakeMG(UnitLandMPSVisualRig visualRig, GameObject sourceObject, GameObject riggedObject, eUPRLODFlags lodMask, bool isMG2) {
            // Swapping changes which submesh each material draws: false gives the MG material
            // submesh 0 and the main material submesh 1, and true reverses them.
            bool swapSetIndices = visualRig.swapMGsetSubmeshIndices;
            var renderingBaker = new RenderingBaker(sourceObject, riggedObject);
            var matInst = isMG2 ? visualRig.mg2MatInstance : visualRig.mgMatInstance;
            var partTarget = isMG2 ? visualRig.mg2SetTargetPart : visualRig.mgSetTargetPart;
            renderingBaker.AddUPRSetup(new UPRSetup(lodMask, matInst, false, swapSetIndices ? 1 : 0, true));
            renderingBaker.AddUPRSetup(new UPRSetup(lodMask, visualRig.mainMatInstance, false, swapSetIndices ? 0 : 1,true));
            // The third setup draws the outline, so each baked machine-gun mesh gets three
            // renderers.
            renderingBaker.AddUPRSetup(new UPRSetup(lodMask, visualRig.outlineMaterial, true));
            // The returned renderer list is not kept; the renderers are already components on the
            // rigged objects.
            renderingBaker.BakePartsSeparately(GetMGPart(partTarget));
        }

        /// <summary>
        /// Copies every child of each attachment-point rig into the template, then moves each copy
        /// whose source carries a non-ignored ModelPartRef under the first marker matching its
        /// attach query; copies without one stay under the template root.
        /// </summary>
        public static void AddAdditivePointRigs(GameObject template, List<GameObject> aprs, bool addSourceObjects = false) {
            foreach(var apr in aprs) {
                var children = apr.transform.GetAllChildGOs(false, addSourceObjects);
                foreach(var child in children) {
                    var newPointInst = child.Instantiate(template.transform, false);
                    var probablePart = child.GetComponent<ModelPartRef>();
                    if(probablePart != null && !probablePart.ignoreQuery) {
                        var mpms = ModelPartMarker.FindMarkers(template, probablePart.attachQuery);
                        // An unmatched query aborts the rig, with the part and position ID in the
                        // message.
                        if(mpms.Count == 0) throw new UnityException("Failed to find marker for " + probablePart.attachQuery.part + "_" + probablePart.attachQuery.posID);
                        newPointInst.transform.SetParent(mpms[0].transform);
                    }
                }
            }
        }

        public static void AddExtraParts(GameObject template, List<UnitModelVisualRigBase.ExtraInputPartRecord> partRecords) {
            foreach(var pr in partRecords) {
                var newInst = pr.part.Instantiate(template.transform, true);
                // An empty renameTo keeps the name that Instantiate produced.
                if(pr.renameTo.Length > 0) newInst.name = pr.renameTo;
            }
        }

        public static void AddPostRiggingParts(GameObject riggedObject, UnitModelVisualRigBase visualRig) {
            foreach(var part in visualRig.extraPostRiggingParts) {
                var modelRef = part.GetComponent<ModelPartRef>();
                // Every post-rigging part needs a ModelPartRef; a non-ignored query must match at
                // least one marker, and the first match becomes the parent.
                var parent = modelRef.ignoreQuery ? riggedObject : ModelPartMarker.FindMarkers(riggedObject, modelRef.attachQuery)[0].gameObject;
                part.Instantiate(parent.transform, true);
            }
        }

        #region Crew Stuff
        public static List<GameObject> AddCrew (GameObject unitInst, BoidVisualRig visRig) {
            var instList = new List<GameObject>();
            var cmplookup = unitInst.GetComponent<CrewModelPartLookup>();
            // The lookup is checked before the rig, so a unit that lacks both reports the missing
            // lookup.
            if(cmplookup == null) {
                throw new UnityException("VisualRigException: Could not find CMPLookup on " + unitInst.name);
            }
            if(visRig == null) {
                throw new UnityException("VisualRigException: Boid visual rig is null");
            }
            visRig.UpgradeReadiness(true);
            foreach(var cmpd in cmplookup.cmpds) {
                var type = cmpd.animType;
                // Each crew copy is parented to its crew slot and then snapped to the slot's world
                // position and rotation.
                GameObject inst = UnityEngine.GameObject.Instantiate(visRig.showTemplate, cmpd.transform);
                inst.transform.position = cmpd.transform.position;
                inst.transform.rotation = cmpd.transform.rotation;
                // The copy takes the template's active state, so it is switched on here.
                inst.SetActive(true);
                var playClip = inst.AddComponent<GPUSkinningPlayClip>();
                // Anim types not listed here leave the play clip's animHash at its default.
                switch(type) {
                    case CrewModelPartData.eAnimType.MG:
                        playClip.animHash = AnimSets.anim_gunner_MG;
                        break;
                    case CrewModelPartData.eAnimType.MG_Grips:
                        playClip.animHash = AnimSets.anim_gunner_MG_grips;
                        break;
                    case CrewModelPartData.eAnimType.MortarA:
                        playClip.animHash = AnimSets.anim_mortar_a;
                        break;
                    case CrewModelPartData.eAnimType.MortarB:
                        playClip.animHash = AnimSets.anim_mortar_b;
                        break;
                    case CrewModelPartData.eAnimType.Driver:
                        playClip.animHash = AnimSets.anim_driver;
                        break;
                    case CrewModelPartData.eAnimType.TOWA:
                        playClip.animHash = AnimSets.animSet_CrouchAim.idleHash;
                        break;
                    case CrewModelPartData.eAnimType.TOWB:
                        playClip.animHash = AnimSets.animSet_HWATGM.fwdHash;
                        break;
                    case CrewModelPartData.eAnimType.Pilot:
                        playClip.animHash = AnimSets.anim_driver_helo;
                        break;
                }
                instList.Add(inst);
            }
            return instList;
        }
        #endregion

        #region Weapon Attach Stuff
        /// <summary>
        /// Possible parents for a weapon; any slot may be null and is only checked when a weapon
        /// asks for it.
        /// </summary>
        public class WeaponAttachAssembly {
            public GameObject turret, cupola, cupola_2, hull, gunAssembly;
        }

        public static void AttachWeapon(GameObject weapon, WeaponAttachAssembly assembly, string unitName, UnitModelVisualRigBase.eWeaponAttach weaponAttach) {
            // Ignore leaves the weapon's parent unchanged; each other case throws a UnityException
            // naming the weapon and unit when its slot is null, and values with no case do
            // nothing.
            switch(weaponAttach) {
                case UnitModelVisualRigBase.eWeaponAttach.Ignore: break;
                case UnitModelVisualRigBase.eWeaponAttach.ToCupola:
                    if(assembly.cupola == null) {
                        throw new UnityException(string.Format("Can't attach weapon {0} on {1}. Missing cupola", weapon, unitName));
                    }
                    // SetParent with one argument keeps the weapon's world position, so the weapon
                    // keeps its current placement and from then on follows the slot.
                    weapon.transform.SetParent(assembly.cupola.transform);
                    break;
                case UnitModelVisualRigBase.eWeaponAttach.ToCupola_2:
                    if(assembly.cupola_2 == null) {
                        throw new UnityException(string.Format("Can't attach weapon {0} on {1}. Missing cupola_2", weapon, unitName));
                    }
                    weapon.transform.SetParent(assembly.cupola_2.transform);
                    break;
                case UnitModelVisualRigBase.eWeaponAttach.ToTurret:
                    if(assembly.turret == null) {
                        throw new UnityException(string.Format("Can't attach weapon {0} on {1}. Missing turret", weapon, unitName));
                    }
                    weapon.transform.SetParent(assembly.turret.transform);
                    break;
                case UnitModelVisualRigBase.eWeaponAttach.ToHull:
                    if(assembly.hull == null) {
                        throw new UnityException(string.Format("Can't attach weapon {0} on {1}. Missing hull", weapon, unitName));
                    }
                    weapon.transform.SetParent(assembly.hull.transform);
                    break;
                case UnitModelVisualRigBase.eWeaponAttach.ToGun:
                    if(assembly.gunAssembly == null) {
                        throw new UnityException(string.Format("Can't attach weapon {0} on {1}. Missing gun", weapon, unitName));
                    }
                    weapon.transform.SetParent(assembly.gunAssembly.transform);
                    break;
            }
        }
        #endregion
    }
}
