/*
 * Fading marker for one platoon. Set moves it to the height-aligned position and restarts its
 * timer. Update counts the timer down and hides the marker once its platoon is gone or spotted.
 * AddMPIAInstanceData writes the current colour into an icon instanced-draw array.
 */
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.TacAids
{
    public class ReconPulseSignature : MonoBehaviour, IMPIUpdater
    {
        public Color startColor = Color.white;
        public Color endColor = Color.clear;
        public float t;
        public float period;
        public bool doHide;

        public PlatoonCore plt;

        public void Set(PlatoonCore plt, Vector3 position, float period)
        {
            this.plt = plt;
            transform.position = MapHeightQueries.GetAlignedPosition(position);
            // t starts at the passed period but the stored period is 1.5 times longer. With period
            // 10 the blend starts at 1 - 10/15 = 1/3 and reaches endColor after 10 s, when t hits
            // zero.
            this.period = period * 1.5f;
            this.t = period;
            doHide = false;
        }

        public void Hide()
        {
            doHide = true;
        }

        void Update()
        {
            // The timer keeps running even while the marker is hidden.
            t = Mathf.Max(0, t - Time.deltaTime);

            if (doHide)
                return;

            if(plt.isNull() || plt.IsSpotted())
                doHide = true;
        }

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            IconPropertyItemArray mpiarray = mpia as IconPropertyItemArray;

            // A wrong array type throws before anything is written.
            if (mpia is not IconPropertyItemArray)
                throw new System.ArgumentException("InstancedDraw Exception: MPIA type is incompatible with updater");

            int count = mpiarray.mpiCount;
            // Hidden markers are drawn fully transparent.
            Color color = doHide ? Color.clear : Color.Lerp(startColor, endColor, 1 - t / period);

            mpiarray.properties[count] = new IconPropertyItemArray.IconProperties
            {
                color = color
            };

            // The colour goes into slot mpiCount, and Increment then advances past it for the next
            // updater.
            mpiarray.Increment();
        }
    }
}
