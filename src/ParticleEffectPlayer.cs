/*
 * Once the scene is set up, optionally moves this object to the map-aligned position, then a
 * coroutine repeatedly spawns the prefab as a child at its pose. After one frame and initDelay, it
 * spawns whenever accumulated frame time exceeds customRepeatPeriod, adding
 * PoolReturn_ParticleSystems when the copy has none.
 */
using System.Collections;
using UnityEngine;

namespace meldefen
{
    public class ParticleEffectPlayer : SceneBehaviour
    {
        public GameObject prefab;
        public float customRepeatPeriod = 5f;
        public bool alignToMap = true;
        public float initDelay;

        GameObject instance;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            if (alignToMap) {
                transform.position = MapHeightQueries.GetAlignedPosition(transform.position, false);
            }

            StartCoroutine(Instantiation());
        }

        private void Reinstantiate()
        {
            instance = Instantiate(prefab, transform);
            instance.transform.SetPositionAndRotation(transform.position, transform.rotation);

            if (instance.GetComponentInChildren<PoolReturn_ParticleSystems>() == null) {
                instance.AddComponent<PoolReturn_ParticleSystems>();
            }
        }

        IEnumerator Instantiation()
        {
            yield return null;
            yield return new WaitForSeconds(initDelay);

            var elapsedTime = 0f;

            while (true) {
                elapsedTime += Time.deltaTime;

                // The first spawn comes one full period after the delay: with initDelay 2 and a
                // period of 5, spawns happen at about 7 s and then every 5 s. A period of zero or
                // less spawns every frame.
                if (elapsedTime > customRepeatPeriod) {
                    Reinstantiate();
                    elapsedTime = 0f;
                }

                yield return null;
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (prefab == null) { return; }
            
            // Previews the aligned spawn point without moving the transform.
            var drawPos = alignToMap ? MapHeightQueries.GetAlignedPosition(transform.position, false) : transform.position;

            Visualizer.primitives(eVisType.Gizmo).Point(drawPos, Color.white * 1f, 5f);
            GizmoText.DrawText(prefab.name, drawPos, Color.white, 12, 32f);
        }
    }
}
