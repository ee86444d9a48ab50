/*
 * Common base for all vector field components. Subclasses supply a sample in the object's frame,
 * and SampleEigenVector maps its major vector through transform.TransformVector, which applies
 * rotation and scale but not position. DistanceDecay lerps from valueAtBorder to valueAtCenter
 * using DistanceT. The default DistanceT falls with distance; the path and grid fields override it
 * to rise with depth instead.
 */
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public abstract class VectorFieldBase : MonoBehaviour
    {
        [SerializeField] protected float valueAtCenter = 1f;
        [SerializeField] protected float valueAtBorder = 0f;

        public Color boundaryColor => Color.yellow / 2f;

        protected abstract EigenVector SampleLocalEigenVector(Vector3 pos);

        /// <summary>
        /// Sample this vector field and returns a sampled direction at a position in THIS OBJECT's worldspace.
        /// </summary>
        public virtual EigenVector SampleEigenVector(Vector3 pos)
        {
            EigenVector localEvec = SampleLocalEigenVector(pos);
            return toWorldspace(localEvec);
        }

        protected virtual float DistanceDecay(float distance, float fullDecayDist)
        {
            return Mathf.Lerp(valueAtBorder, valueAtCenter, DistanceT(distance, fullDecayDist));
        }

        protected virtual float DistanceT(float distance, float fullDecayDist)
        {
            // For example, distance 25 with fullDecayDist 100 gives 0.75, so points nearer the
            // reference point get more of valueAtCenter.
            return Mathf.Clamp01(1 - distance / fullDecayDist);
        }

        protected EigenVector toWorldspace(EigenVector ev)
        {
            // Only the major vector carries over, and object scale changes its length.
            return new EigenVector(transform.TransformVector(ev.major));
        }

        /// <summary>
        /// Gizmos grow from 1× to 10× as the camera moves from 0 to 1000 units away. Lerp clamps,
        /// so 500 gives 5.5 and anything beyond 1000 stays at 10.
        /// </summary>
        protected float gizmoSizeMod => Mathf.Lerp(1f, 10f, WPUtils.GetDistanceToCurrentCamera(transform.position) / 1000);

    }
}
