/*
 * Holds a single radius for a deployment zone, 450 unless changed in the inspector.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class DeploymentZoneComponent : MonoBehaviour
    {
        public float radius = 450;
    }
}
