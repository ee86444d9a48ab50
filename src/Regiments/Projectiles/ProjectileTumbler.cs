/*
 * Spins an object unevenly: each frame it rotates around all three axes by amounts taken from
 * Perlin noise of pairs of its world coordinates. The spin therefore changes as the object moves,
 * reaching about 100 × tumbleSpeed degrees per second per axis.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileTumbler : MonoBehaviour
    {
        public float tumbleSpeed = 1f;

        private void OnEnable()
        {
            // Starts from an untilted local rotation each time the component is enabled.
            transform.localRotation = Quaternion.identity;
        }

        private void Update()
        {
            Vector3 pos = transform.position;
            float x = Mathf.PerlinNoise(pos.y, pos.z) * tumbleSpeed * 100f * Time.deltaTime;
            float y = Mathf.PerlinNoise(pos.x, pos.z) * tumbleSpeed * 100f * Time.deltaTime;
            float z = Mathf.PerlinNoise(pos.x, pos.y) * tumbleSpeed * 100f * Time.deltaTime;

            transform.localRotation *= Quaternion.Euler(x, y, z);
        }
    }
}
