/*
 * Editor-run list of map points that share one colour; adding this component also adds MPAUtil
 * through RequireComponent. Reset starts the list with two new child points, AddPoint appends one,
 * and RemovePoint destroys the last point's GameObject before dropping it from the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(MPAUtil))]
    public class MultiplePointArray : AbstractPointArray<GPMapPoint>
    {
        [SerializeField]
        public List<GPMapPoint> points;
        [SerializeField]
        public Color color;

        protected virtual void Reset()
        {
            color = Color.white;
            points = new List<GPMapPoint>();
            points.Add(MakeGPMapPoint(Vector3.zero.Randomize(50, 50)));
            points.Add(MakeGPMapPoint(Vector3.zero.Randomize(50, 50)));
        }

        /// <summary>
        /// GPMapPoint.Init applies the randomized value as a world position, not as an offset from
        /// this array.
        /// </summary>
        public void AddPoint()
        {
            var mp = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
            points.Add(mp);
        }

        public void RemovePoint()
        {
            if (points.Count > 0)
            {
                int lastPointIndex = points.Count - 1;
                DestroyImmediate(points[lastPointIndex].gameObject);
                points.RemoveAt(lastPointIndex);
            }
            else
                Debug.LogWarning("No points left in shape");
        }



        protected virtual void OnDrawGizmos()
        {
            if (points == null)
                return;
            if (!CheckSelection())
                return;
            // Null and inactive entries are skipped, so a stale slot does not stop the remaining
            // crosses from being drawn.
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i] == null)
                    continue;
                if (!points[i].isActiveAndEnabled)
                    continue;
                VisualizeAsCross(points[i], color);
            }
        }
    }
}
