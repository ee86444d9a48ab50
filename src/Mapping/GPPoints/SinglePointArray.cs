/*
 * Editor-run holder of one map point and a drawing colour.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [ExecuteInEditMode]
    public class SinglePointArray : AbstractPointArray<GPMapPoint>
    {
        [SerializeField]
        public GPMapPoint point;
        [SerializeField]
        public Color color;

        /// <summary>
        /// Each reset creates a new child point and does not destroy an earlier one.
        /// </summary>
        protected virtual void Reset()
        {
            color = Color.white;
            point = MakeGPMapPoint(Vector3.zero.Randomize(50, 50));
        }

        protected virtual void OnDrawGizmos()
        {
            if (!CheckSelection())
            {
                return;
            }
            // The circle and the cross are drawn at the same point, both sized by its radius.
            VisualizeAsCircle(point, color);
            VisualizeAsCross(point, color);
        }
    }
}
