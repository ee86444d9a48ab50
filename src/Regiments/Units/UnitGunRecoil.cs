/*
 * Slides a gun model backward and forward each time its projectile spawner fires. Init stores the
 * resting local position and subscribes to the spawn event. OnDisable removes that subscription.
 * Every shot starts one coroutine that drives a 0–1 recoil value out and back and offsets the
 * local position by it. Shots that arrive during a recoil cycle are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace meldefen.Regiments.Units
{
    public class UnitGunRecoil : MonoBehaviour
    {
        UnitProjectileSpawner ps;
        Vector3 origLocalPos;

        const float recoilMove = 0.33f; //total move back
        const float recoilDuration = 0.15f; //per half cycle, so front and back is twice this

        float recoilVal;
        bool recoilActive;
        public void Init(UnitProjectileSpawner ps)
        {
            this.ps = ps;
            // The resting position is taken at Init, so the recoil offset is always measured from
            // where the barrel sat then.
            origLocalPos = transform.localPosition;
            ps.ProjectileSpawned += ProjectileSpawnedHandler;
        }

        void OnDisable()
        {
            ps.ProjectileSpawned -= ProjectileSpawnedHandler;
        }

        void ProjectileSpawnedHandler(ProjectileCore projectile)
        {
            // Only one cycle runs at a time; a shot fired mid-recoil does not restart or stack the
            // motion.
            if (recoilActive) return;
            StartCoroutine(RecoilCoroutine());
        }

        IEnumerator RecoilCoroutine()
        {
            recoilActive = true;
            recoilVal = 0;

            float time = 0;


            while (recoilVal < 0.99f)
            {
                // The step is deltaTime / 0.15, so recoilVal goes from 0 to 1 in about 0.15 s; the
                // return below takes the same time.
                recoilVal = Mathf.MoveTowards(recoilVal, 1, Time.deltaTime / recoilDuration);
                // At recoilVal 1 the barrel sits 0.33 units behind its rest point along local
                // back.
                transform.localPosition = origLocalPos + Vector3.back * recoilMove * recoilVal;
                time += Time.deltaTime;
                yield return null;
            }

            time = 0;


            while (recoilVal > 0.01f)
            {
                recoilVal = Mathf.MoveTowards(recoilVal, 0, Time.deltaTime / recoilDuration);
                transform.localPosition = origLocalPos + Vector3.back * recoilMove * recoilVal;
                time += Time.deltaTime;
                yield return null;
            }

            recoilActive = false;
        }

        private void OnDrawGizmos()
        {
            GizmoText.DrawText(recoilVal.ToString("0.000"), transform.position, Color.green);
        }
    }
}
