/*
 * Marks the right, left and back prop points of a boid model by adding a ModelPartMarker to each
 * matching child object, each carrying a ModelPartQuery built from that part's target.
 */
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.Dismounts.Rigging
{
    public class BoidRigger
    {
        public void Rig(GameObject model)
        {
            AddUPMs(model,
                // these are index nums that need to be in order, so we can't use any easy enum
                ModelPart.prop_r,
                ModelPart.prop_l,
                ModelPart.prop_b
            );
        }

        /// <summary>
        /// Every object that ModelPart.FindGOs returns for a part gets its own marker. A part with
        /// no match adds nothing.
        /// </summary>
        protected virtual void AddUPMs(GameObject sourceGO, params ModelPart[] partsToRig)
        {
            foreach (ModelPart thisPart in partsToRig)
            {
                foreach (GameObject foundPart in ModelPart.FindGOs(thisPart, sourceGO))
                {
                    var thisModelPart = foundPart.AddComponent<ModelPartMarker>();
                    thisModelPart.query = new ModelPartQuery(thisPart.target);
                }
            }
        }
    }
}
