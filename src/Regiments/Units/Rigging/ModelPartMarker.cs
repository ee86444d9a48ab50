/*
 * Looks up parts through ModelPartMarker components placed in a model's hierarchy instead of by
 * object name. Each lookup gathers every marker under the target, including inactive ones by
 * default, and compares queries with ModelPartQuery's ==, where an NA side or a posID of -1 on
 * either query matches any value. The singular finders return the first match or null, and the
 * plural ones return every match in component order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    /// <summary>
    /// Provides find-based access to model parts by query
    /// </summary>
    public class ModelPartMarker : MonoBehaviour
    {
        /// <summary>
        /// Defaults to a hull query with no side and no position.
        /// </summary>
        public ModelPartQuery query = new ModelPartQuery(ModelPart.eModelPart.hull);

        public static ModelPartMarker FindMarker(GameObject target, ModelPart.eModelPart part, bool includeInactive = true)
        {
            return FindMarker(target, new ModelPartQuery(part), includeInactive);
        }
        public static List<ModelPartMarker> FindMarkers(GameObject target, ModelPart.eModelPart part, bool includeInactive = true)
        {
            return FindMarkers(target, new ModelPartQuery(part), includeInactive);
        }

        public static ModelPartMarker FindMarker(GameObject target, ModelPartQuery mpq, bool includeInactive = true)
        {
            // Because the equality uses wildcards, a query with an NA side returns the first
            // marker for that part, whatever side the marker has.
            return target.GetComponentsInChildren<ModelPartMarker>(includeInactive).ToList().Find(upm => upm.query == mpq);
        }
        public static List<ModelPartMarker> FindMarkers(GameObject target, ModelPartQuery mpq, bool includeInactive = true)
        {
            return target.GetComponentsInChildren<ModelPartMarker>(includeInactive).ToList().FindAll(upm => upm.query == mpq);
        }

        public static GameObject FindGO(GameObject target, ModelPart.eModelPart part, bool includeInactive = true)
        {
            var marker = FindMarker(target, part, includeInactive);
            if (marker == null) return null;
            return marker.gameObject;
        }

        public static Transform FindTransform(GameObject target, ModelPart.eModelPart part, bool includeInactive = true)
        {
            var marker = FindMarker(target, part, includeInactive);
            if (marker == null) return null;
            return marker.transform;
        }

        public static List<GameObject> FindGOs(GameObject target, ModelPart.eModelPart part, bool includeInactive = true)
        {
            return FindMarkers(target, part, includeInactive).Select(u => u.gameObject).ToList();
        }
        public static List<GameObject> FindGOs(GameObject target, ModelPartQuery mpq, bool includeInactive = true)
        {
            return FindMarkers(target, mpq, includeInactive).Select(u => u.gameObject).ToList();
        }


        /// <summary>
        /// Adds T to the object of the first matching marker. Returns null and adds nothing when no
        /// marker matches.
        /// </summary>
        public static T AddComponent<T>(GameObject target, ModelPart.eModelPart part, bool includeInactive = true) where T : MonoBehaviour
        {
            var go = FindGO(target, part, includeInactive);
            if (go != null) return go.AddComponent<T>();
            else return null;
        }
    }
}
