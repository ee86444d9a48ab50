/*
 * Keeps a UI line renderer's points matching a set of RectTransforms, in edit mode as well as play
 * mode. Each Update compares the targets' world positions with those cached at the last rebuild,
 * and rebuilds only when one has moved, the count has changed or an update was forced.
 * SetTransforms and ForceUpdate just raise that flag for the next Update. Rebuilding converts each
 * world position into this object's local space and hands the resulting 2D points to the
 * UILineRenderer.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
namespace meldefen.Regiments.GUI
{
    [ExecuteInEditMode]
    public class UILineConnector_Reg : MonoBehaviour
    {
        public RectTransform[] transforms;

        private Vector2[] points;
        private Vector3[] previousPositions;

        public RectTransform rt;
        public UILineRenderer lr;

        bool forceUpdate = false;

        private void Awake()
        {
            Reset();
        }

        /// <summary>
        /// Unity also calls this when the component is reset in the editor, so both references get
        /// filled in from this object.
        /// </summary>
        void Reset()
        {
            rt = GetComponent<RectTransform>();
            lr = GetComponent<UILineRenderer>();
        }
        
        
        public void SetTransforms(RectTransform[] transforms)
        {
            this.transforms = transforms;
            forceUpdate = true;
        }

        public void ForceUpdate()
        {
            forceUpdate = true;
        }

        public void Clear()
        {
            // Clears the line by assigning a single zero point.
            lr.Points = new Vector2[1];
        }

        private void Update()
        {
            if (transforms == null || transforms.Length < 1)
            {
                Clear();
                return;
            }

            bool update = false;
            update |= forceUpdate;


            // When the cached positions are missing or their count differs, the line is rebuilt.
            if (previousPositions == null || previousPositions.Length != transforms.Length)
            {
                update = true;
            }
            else if (!forceUpdate)
            {
                // One moved transform is enough; once update is set, the remaining comparisons are
                // skipped.
                for (int i = 0; i < transforms.Length; i++)
                {

                    if (!update && previousPositions[i] != transforms[i].position)
                    {
                        update = true;
                    }
                }
            }

            if (update)
            {
                UpdateLines();
            }
        }

        void UpdateLines()
        {
            points = new Vector2[transforms.Length];
            for (int i = 0; i < transforms.Length; i++)
            {
                // InverseTransformPoint puts the world position in this object's local space, and
                // the next line drops z so only x and y reach the line.
                points[i] = rt.InverseTransformPoint(transforms[i].position);
                points[i] = new Vector2(points[i].x, points[i].y);
            }

            lr.Points = points;
            // With RelativeSize off, the renderer takes the points as plain local coordinates
            // rather than scaling them by the rect's size.
            lr.RelativeSize = false;
            lr.drivenExternally = true;

            // The cache is rebuilt from this frame's positions for the next comparison, and
            // clearing forceUpdate last means a forced rebuild happens once.
            previousPositions = new Vector3[transforms.Length];
            for (int i = 0; i < transforms.Length; i++)
            {
                previousPositions[i] = transforms[i].position;
            }

            forceUpdate = false;


        }
    }
}
