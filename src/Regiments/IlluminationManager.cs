using meldefen.Regiments.GFX;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    /// This component handles the illumination clusters currently active on the map.
    /// Pretty much keeps the references in a central list.
    /// ---------------------------
    public class IlluminationManager : MonoBehaviour
    {
        // The singleton accessor to this component
        public static IlluminationManager active => ia.instance;
        /// <summary>
        /// Scene singleton accessor for this component.
        /// </summary>
        private static SceneSingletonAccessor<IlluminationManager> ia = new SceneSingletonAccessor<IlluminationManager>();
        //------------

        // Percentage of the light radius to consider a point being illuminated by a cluster
        public const float lightRadiusFrac = 0.9f;

        // The collection of the illumination clusters active in the world
        public List<IllumClusterController> illumRounds;

        private void Awake()
        {
            illumRounds = new List<IllumClusterController>();
        }

        /// <summary>
        /// Register an illumination cluster when it is placed in the world
        /// </summary>
        public void Register(IllumClusterController illumCluster)
        {
            // Registering one cluster twice would count it twice, so each cluster is added at most
            // once.
            illumRounds.ExclAdd(illumCluster);
        }

        /// <summary>
        /// Unregister an illumination cluster when it is removed from the world
        /// </summary>
        public void Unregister(IllumClusterController illumCluster)
        {
            illumRounds.ExplRemove(illumCluster);
        }

        /// <summary>
        /// Check if the given point is illuminated by any cluster.
        /// </summary>
        /// <param name="point"></param>
        public bool isPointIlluminated(Vector3 point)
        {
            //Check all clusters
            for (int i = 0; i < illumRounds.Count; i++)
            {
                IllumClusterController ic = illumRounds[i];

                //Compare distance as fraction of the light radius
                if (ic.transform.position.XZDistTo(point) <= ic.lightRadius * lightRadiusFrac)
                    return true;
            }

            // Also returned when no clusters are registered.
            return false;
        }
    }
}
