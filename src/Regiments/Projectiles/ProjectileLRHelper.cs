/*
 * Makes a projectile's line renderer grow from its origin to its authored shape as the object
 * travels. Awake records the authored points. OnPlaced resets the travelled length. Update adds
 * the distance moved each frame and rescales every point by travelled length divided by full
 * length, until the full length is reached.
 */
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileLRHelper : MonoBehaviour
    {
        //get on awake
        LineRenderer lineR;
        Vector3[] origPositions;
        Vector3[] curPositions;
        /// <summary>
        /// The full length is taken as the z of the last authored point, so the line is expected to
        /// run along local +z.
        /// </summary>
        float maxLength;

        //later
        float curLength;
        Vector3 lastPos;

        /// <summary>
        /// Set once the full length is reached; after that, Update no longer changes the line,
        /// until OnPlaced resets it.
        /// </summary>
        bool isDone;

        void Awake()
        {
            lineR = GetComponent<LineRenderer>();
            int count = lineR.positionCount;

            origPositions = new Vector3[count];
            curPositions = new Vector3[count];

            lineR.GetPositions(origPositions);
            // Two separate arrays are needed: origPositions keeps the authored shape, while
            // curPositions is overwritten every update.
            lineR.GetPositions(curPositions);

            maxLength = origPositions
                .Last()
                .z;
        }

        void Update()
        {
            if (isDone) { return; }

            float delta = Vector3.Distance(lastPos, transform.position);
            // Clamped to the full length; for example, with maxLength 20, travelling 5 then 18
            // gives 5 and then 20, not 23.
            curLength = Mathf.Clamp(curLength + delta, 0, maxLength);
            lastPos = transform.position;

            if (curLength >= maxLength) { isDone = true; }

            UpdateLR();
        }

        public void OnPlaced()
        {
            // Travel is measured from the placement point, so movement before placement does not
            // count.
            lastPos = transform.position;
            curLength = 0;
            isDone = false;

            UpdateLR();
        }

        void UpdateLR()
        {
            for (int i = 0; i < curPositions.Length; i++)
            {
                float perc = curLength / maxLength;
                // Never scaled below 0.001, so the line keeps a tiny nonzero length at placement
                // instead of collapsing to a point.
                perc = Mathf.Max(0.001f, perc);

                // Each point is scaled toward the local origin; for example, at 5 of 20 travelled,
                // a point at z 20 is drawn at z 5.
                curPositions[i] = Vector3.Lerp(Vector3.zero, origPositions[i], perc);
            }

            lineR.SetPositions(curPositions);
        }
    }
}
