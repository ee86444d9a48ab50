/*
 * Snaps the object's height to the farscape surface below it, either once at scene setup or on
 * every scene update when sampleOnce is off.
 */
namespace meldefen.Regiments
{
    using UnityEngine;

    public class FollowFarscapeHeight : SceneBehaviour
    {
        public bool sampleOnce = true;
        public bool onlyPositive = true;

        public override bool IS_UPDATE_RECEIVER { get { return !sampleOnce; } }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            SampleHeight();
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            if (sampleOnce)
                return;

            SampleHeight();
        }


        private void SampleHeight()
        {
            RaycastHit hit;
            // A radius-1 sphere cast starts 500 units above and travels 800 units down, so it only
            // finds surfaces from 500 above to 300 below the current position. A miss leaves the
            // position unchanged.
            if (Physics.SphereCast(transform.position + Vector3.up * 500, 1, Vector3.down, out hit, 800, GLOBALS.LAYER_FARSCAPE_BIT_MASK))
            {
                float height = hit.point.y;

                if (onlyPositive)
                    height = Mathf.Max(0, height);

                transform.position = transform.position.CopySetY(height);
            }
        }
    }
}
