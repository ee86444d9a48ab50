/*
 * Spins this transform around any chosen local axes, relative to its starting rotation. The speed
 * is in turns per second, and spinning happens only while GameQueries.isInScene is true. Fade
 * reduces the speed steadily to zero, after which Update stops applying rotation.
 */
using meldefen.Regiments.InstancedDrawers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class PartRotation : MonoBehaviour
    {
        public bool rotateX;
        public bool rotateY = true;
        public bool rotateZ;
        public float rotationSpeed = 4.1f;

        Vector3 rotationEulers;
        Quaternion initLocalRot;

        private void Start()
        {
            initLocalRot = transform.localRotation;
            // A random starting angle on each enabled axis makes copies of the part start out of
            // step; it takes effect on the first Update that rotates.
            UpdateRotationVector(UnityEngine.Random.Range(0, 360));
        }

        private void Update()
        {
            if (rotationSpeed > 0 && GameQueries.isInScene)
            {
                // 360·speed degrees per second; at 4.1 and 60 fps that is about 24.6° per frame.
                UpdateRotationVector(360f * Time.deltaTime * rotationSpeed);

                transform.localRotation = initLocalRot * Quaternion.Euler(rotationEulers);
            }
        }

        void UpdateRotationVector(float deltaT)
        {
            if (rotateX)
            {
                // Subtracting spins the axis in the negative direction, and Repeat keeps the angle
                // within 0 to 360.
                rotationEulers.x = Mathf.Repeat((rotationEulers.x - deltaT), 360f);
            }

            if (rotateY)
            {
                rotationEulers.y = Mathf.Repeat((rotationEulers.y - deltaT), 360f);
            }

            if (rotateZ)
            {
                rotationEulers.z = Mathf.Repeat((rotationEulers.z - deltaT), 360f);
            }
        }

        public void Fade(float fadeTimeout, float delay)
        {
            StartCoroutine(FadeRotation(fadeTimeout, delay));
        }

        IEnumerator FadeRotation(float fadeTimeout, float delay)
        {
            yield return new WaitForSeconds(delay);
            var deltaT = 0.1f;
            var wfs = new WaitForSeconds(deltaT);
            // The speed drops in fixed 0.1 s steps; speed 4.1 with a 2 s timeout loses 0.205 per
            // step. The final step can leave it slightly negative, which Update's > 0 check treats
            // as stopped.
            var fadingSpeed = rotationSpeed / fadeTimeout;

            while (rotationSpeed > 0)
            {
                rotationSpeed -= fadingSpeed * deltaT;

                yield return wfs;
            }
        }
    }
}
