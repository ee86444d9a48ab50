/*
 * Places the object at the coarse map height under it plus customOffset, either once at scene
 * setup or on every scene update when sampleOnce is off.
 */
namespace meldefen.Regiments
{
    using UnityEngine;

    public class FollowTerrainHeight : SceneBehaviour
    {
        public float customOffset;
        public bool sampleOnce = true;
        public bool followRotation = true;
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
            // customOffset is added after the height query, so a negative offset can put the
            // object below zero even with onlyPositive set.
            transform.position = transform.position.CopySetY(MapHeightQueries.GetCoarseHeightAt(transform.position, onlyPositive) + customOffset);
            // With followRotation off, every sample resets the rotation to identity. With it on,
            // the rotation is left untouched.
            if (!followRotation)
                transform.rotation = Quaternion.identity;
        }
    }
}
