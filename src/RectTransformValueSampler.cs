/*
 * Every frame, in edit mode as well, copies this object's RectTransform anchors, anchored
 * position, size delta, offsets and rect size into public fields so they can be read in the
 * Inspector. Without a RectTransform, the fields keep their last values.
 */
using UnityEngine;
namespace meldefen
{
    [ExecuteInEditMode]
    public class RectTransformValueSampler : MonoBehaviour
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector3 anchoredPos;

        [Space(5)]
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        [Space(5)]
        public float rectWidth;
        public float rectHeight;

        [Space(5)]
        private RectTransform rectTr;

        private void Update()
        {
            Sample();
        }

        private void Sample()
        {
            // Looked up on every sample, so a RectTransform added later is still found.
            rectTr = GetComponent<RectTransform>();
            if (rectTr != null)
            {
                // Applies pending layout changes first, so the rect width and height read below
                // are current.
                rectTr.ForceUpdateRectTransforms();
                rectWidth = rectTr.rect.width;
                rectHeight = rectTr.rect.height;
                anchorMin = rectTr.anchorMin;
                anchorMax = rectTr.anchorMax;
                anchoredPos = rectTr.anchoredPosition;
                sizeDelta = rectTr.sizeDelta;
                offsetMin = rectTr.offsetMin;
                offsetMax = rectTr.offsetMax;
            }
        }
    }
}
