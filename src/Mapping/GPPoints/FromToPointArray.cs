/*
 * Editor-run component holding a start point, an end point and one drawing colour.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [ExecuteInEditMode]
    public class FromToPointArray : AbstractPointArray<GPMapPoint>
    {
        [SerializeField]
        public GPMapPoint from;
        [SerializeField]
        public GPMapPoint to;
        [SerializeField]
        public Color color;

        /// <summary>
        /// Creates both points as new child GameObjects, so each Reset adds two more children
        /// instead of reusing the earlier ones.
        /// </summary>
        protected virtual void Reset()
        {
            color = Color.white;
            from = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
            to = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
        }

        protected virtual void OnDrawGizmos()
        {
            if (!CheckSelection())
            {
                return;
            }
            VisualizeAsCircle(from, color);
            VisualizeAsCross(to, color);
            // Multiplying a Color scales alpha too, so white becomes (0.85, 0.85, 0.85, 0.85).
            VisualizeConnection(from, to, color * 0.85f);
        }
    }
}
