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
            var height = Mathf.Clamp(cameraTransform.position.y, mapHeight + minHeight, mapHeight + maxHeight);

            // The clamped height is an absolute world height, so the parent's own height is
            // taken out of it before it is added onto the parent's position.
            rectTransform.position = rectTransform.parent.position + (Vector3.up * (height - rectTransform.parent.position.y));
        }
    }
}
