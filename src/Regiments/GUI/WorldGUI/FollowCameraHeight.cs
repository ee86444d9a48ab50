using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    /// <summary>
    /// Keeps the element at the camera's height, clamped to between 15 and 50 units above the
    /// ground.
    /// </summary>
    public class FollowCameraHeight : WorldUIModuleBase
    {
        public float minHeight = 15;
        public float maxHeight = 50;

        protected override void Start()
        {
            base.Start();
        }

        void Update()
        {
            var mapHeight = MapHeightQueries.GetCoarseHeightAt(transform.position);
            var pos = Mathf.Clamp(cameraTransform.position.y, mapHeight + minHeight, mapHeight + maxHeight);

            // The clamped height is added onto the parent's position, so it adds to the parent's
            // own height instead of being an absolute world height.
            rectTransform.position = rectTransform.parent.position + (Vector3.up * pos);
        }
    }
}
