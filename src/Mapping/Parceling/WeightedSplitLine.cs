/*
 * A SplitLine that also stores, for each point, a weight and the unit direction to the next point.
 * End points weigh 100, and inner points run from about baseWeigth near the ends toward 1 at the
 * middle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class WeightedSplitLine : SplitLine
    {
        public List<float> weigths;
        public List<Vector3> localDirs;
        protected float baseWeigth;

        public WeightedSplitLine(IParcel targetParcel, List<Vector3> points, float width, float baseWeigth) : base(targetParcel, points, width)
        {
            this.baseWeigth = baseWeigth;
            // The base constructor has already run this override while baseWeigth was still 0.
            // Calling it again redoes the clipping and resampling on the already resampled path,
            // then computes weights with the real base weight.
            RecalculateLine();
        }

        protected override void RecalculateLine()
        {
            base.RecalculateLine();

            weigths = RecalculateWeigths();
            localDirs = RecalculateLocalDirections();
        }

        protected List<float> RecalculateWeigths()
        {
            List<float> result = new List<float>(path.Count);
            int count = path.Count;
            for (int i = 0; i < count; i++)
            {
                // fCount is the distance to the nearer end. For 5 points with baseWeigth 6, the
                // weights are 100, 4, 2, 4 and 100, using lerp factors of 0.4 and 0.8.
                int fCount = Mathf.Min(i, count - 1 - i);
                float w = fCount == 0 ? 100 : Mathf.Lerp(baseWeigth, 1, fCount / ((float) count / 2));
                result.Add(w);
            }

            return result;
        }

        protected List<Vector3> RecalculateLocalDirections()
        {
            List<Vector3> result = new List<Vector3>(path.Count);
            int count = path.Count;
            for (int i = 0; i < count - 1; i++)
            {
                result.Add(Vector3.Normalize(path.points[i + 1] - path.points[i]));
            }

            // The last point has no successor, so it gets a zero vector. This keeps localDirs the
            // same length as the path and the weights.
            result.Add(Vector3.zero);

            return result;
        }
    }
}
