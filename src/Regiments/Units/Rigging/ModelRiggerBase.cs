/*
 * Builds a new hierarchy of empty, marker-tagged GameObjects that copy the world placement of
 * template parts found among childObjects. RigByTemplate matches each requested ModelPart against
 * childObjects and turns every match into an empty copy via CreateEmptyObject, which copies the
 * name and world transform and adds a ModelPartMarker whose side and position ID are parsed from
 * the name. The RigUnderFolder overloads then group these copies, either under a new marked folder
 * or under the first copy. childObjects is read but never assigned here, so it must be filled
 * before any rigging call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Regiments.Units.Rigging {
    public abstract class ModelRiggerBase {
        protected string unitName;
        /// <summary>
        /// Objects searched by RigByTemplate; this class only reads them and never reparents them.
        /// </summary>
        protected List<GameObject> childObjects;

        protected virtual GameObject RigUnderFolder(ModelPart.eModelPart basePart, Vector3 refPos, params ModelPart[] partsToRig) {
            // The folder's marker parses side and ID from this name, so "hull_folder" ends in
            // "der" and gets side NA and ID -1.
            var folder = new GameObject(basePart.ToString() + "_folder");
            folder.transform.position = refPos;
            AddModelPartMarker(folder, basePart);
            var instances = RigByTemplate(partsToRig);
            // Assigning transform.parent keeps each copy's world position, so copies stay where
            // their template parts were whatever refPos is.
            for(int i = 0; i < instances.Count; i++) {
                instances[i].transform.parent = folder.transform;
            }
            return folder;
        }
        protected virtual GameObject RigUnderFolder(params ModelPart[] partsToRig) {
            var instances = RigByTemplate(partsToRig);
            // Starts at 1 because the first copy becomes the root; with no matches the loop is
            // skipped and FirstOrDefault returns null.
            for(int i = 1; i < instances.Count; i++) {
                instances[i].transform.parent = instances[0].transform;
            }
            return instances.FirstOrDefault();
        }

        protected virtual List<GameObject> RigByTemplate(params ModelPart[] partsToRig) {
            var riggedInstances = new List<RigInstance>();
            foreach(var part in partsToRig) {
                var gos = ModelPart.FindGOs(part, childObjects);
                foreach(var go in gos) {
                    var riggedInstance = new RigInstance(part, go);
                    if(riggedInstance != null) riggedInstances.Add(riggedInstance);
                }
            }
            var newHierarchy = new List<GameObject>();
            // Output order follows partsToRig, then the order in which FindGOs returns matches,
            // which decides the root the second RigUnderFolder overload picks.
            riggedInstances.ToList().ForEach(ri => {
                newHierarchy.Add(CreateEmptyObject(ri));
            });
            return newHierarchy;
        }

      

        /// <summary>
        /// Exposed in case needing to do manual, piecewise rigging
        /// </summary>
        protected virtual GameObject CreateEmptyObject(RigInstance rigInst) {
            var combined = new GameObject(rigInst.go.name);
            // The new object has no parent yet, so its localScale is its world scale; copying
            // lossyScale keeps the template part's effective size.
            combined.transform.localScale = rigInst.go.transform.lossyScale;
            combined.transform.rotation = rigInst.go.transform.rotation;
            combined.transform.position = rigInst.go.transform.position;
            AddModelPartMarker(combined, rigInst.part.target);
            // Every rigged part is put on the unit layer regardless of its source layer.
            combined.layer = GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET;
            return combined;
        }
        ModelPartMarker AddModelPartMarker(GameObject go, ModelPart.eModelPart part, bool tryDefinePart = true) {
            var mpm = go.AddComponent<ModelPartMarker>();
            mpm.query = new ModelPartQuery(part);
            if(tryDefinePart) {
                mpm.query.side = CheckForSide(go.name);
                mpm.query.posID = CheckID(go.name);
            }
            return mpm;
        }
        /// <summary>
        /// Looks only at the last three characters before the position ID's digits, e.g.
        /// "wheel_l2" and "wheel_l12" both check "l_l" and yield left; names of three characters
        /// or fewer are always NA.
        /// </summary>
        private ModelPart.eModelPartSide CheckForSide(string goName) {
            if(goName.Length <= 3) return ModelPart.eModelPartSide.NA;
            var unnumbered = goName.TrimEnd("0123456789".ToCharArray());
            var suffix = unnumbered.Substring(Math.Max(0, unnumbered.Length - 3));
            if(string.IsNullOrWhiteSpace(suffix)) return ModelPart.eModelPartSide.NA;
            if(suffix.Contains("_l")) return ModelPart.eModelPartSide.left;
            if(suffix.Contains("_r")) return ModelPart.eModelPartSide.right;
            return ModelPart.eModelPartSide.NA;
        }
        /// <summary>
        /// Reads digits only from the last three characters: "wheel_l12" gives "l12" and 12,
        /// "wheel_l2" gives "_l2" and 2, and "hull" gives "ull", so TryParse fails and -1 is
        /// returned.
        /// </summary>
        private int CheckID(string goName) {
            if(goName.Length <= 3) return -1;
            var suffix = goName.Substring(goName.Length - 3);
            var digits = new string(suffix.Where(char.IsDigit).ToArray());
            int i;
            if(int.TryParse(digits, out i)) {
                return i;
            }
            return -1;
        }

        /// <summary>
        /// Maps the decal attachment to the rigged hull, turret or gun assembly object; any other
        /// part throws a UnityException.
        /// </summary>
        protected virtual Transform SelectDecalTransform(GameObject riggedHull, GameObject riggedTurret, GameObject gunAssembly, ModelPart.eModelPart decalAttachment) {
            if(decalAttachment == ModelPart.eModelPart.hull) return riggedHull.transform;
            else if(decalAttachment == ModelPart.eModelPart.turret) return riggedTurret.transform;
            else if(decalAttachment == ModelPart.eModelPart.gun) return gunAssembly.transform;
            else throw new UnityException();

        }

        protected void AdjustPostion(GameObject riggedHull, GameObject sourceMesh) {
        }

        /// <summary>
        /// Pairs a requested template part with one object it matched, so the copy's marker can
        /// take that part's target.
        /// </summary>
        public class RigInstance {
            public ModelPart part;
            public GameObject go;
            public RigInstance(ModelPart part, GameObject go) {
                this.part = part;
                this.go = go;
            }
        }

    }
}
