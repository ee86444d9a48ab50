/*
 * Covers a shape with parallel open strips. Row start points are stepped from the bounds centre
 * forward and backward along the rotated forward direction. From each start, points are sampled
 * both ways along the right perpendicular. ShapeClip then intersects these open paths with the
 * shape, so only the parts inside it remain. Row spacing and segment length are FloatRanges drawn
 * fresh for every step, so spacing can vary. The float constructor forwards single values through
 * FloatRange.from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen {
    public class RegularStrips
    {
        private MShape mShape;
        private FloatRange rowStep;
        private FloatRange segmentLength;
        private Quaternion rot;
        public List<MPath> strips;

        public RegularStrips(MShape mShape, Quaternion rot, float rowStep, float segmentLength)
            : this(mShape, rot, FloatRange.from(rowStep), FloatRange.from(segmentLength)) { }
        public RegularStrips(MShape mShape, Quaternion rot, FloatRange rowStep, FloatRange segmentLength)
        {
            this.mShape = mShape;
            // The rotation is passed through the _Y extension before it is used for directions.
            this.rot = rot._Y();
            this.rowStep = rowStep;
            this.segmentLength = segmentLength;
            strips = GetStripPaths(mShape);
        }

        private List<MPath> GetStripPaths(MShape mShape)
        {
            var bounds = mShape.bounds;

            var openPaths = new List<MPath>();

            var fwdDir = rot * Vector3.forward;
            var stepStarts = new List<Vector3>();
            // Both lists begin with the bounds centre, because sample 0 sits at distance 0, so the
            // centre row is built twice.
            stepStarts.AddRange(GetStepPoints(bounds, bounds.center, fwdDir, rowStep));
            stepStarts.AddRange(GetStepPoints(bounds, bounds.center, -fwdDir, rowStep));
            var normOrtoRight = Queries.GetNormOrtoRight(fwdDir);
            foreach (var item in stepStarts)
            {
                // Each start gives two open paths that share their first point, one running to the
                // right and one to the left.
                openPaths.Add(new MPath(GetStepPoints(bounds, item, normOrtoRight, segmentLength), false));
                openPaths.Add(new MPath(GetStepPoints(bounds, item, -normOrtoRight, segmentLength), false));
            }
            var solution = new ShapeClip();
            solution.AddPaths(openPaths, ClipperShapeBase.PathType.Subject);
            solution.AddShape(mShape, ClipperShapeBase.PathType.Clip);
            // Only the portions of the strips inside mShape survive, and they are read back as
            // open paths.
            solution.Execute(ShapeClip.CutType.Intersect);
            return solution.results_OpenPaths;
        }

        /// <summary>
        /// Returns points from stepPos along sampleDir, out to the length of the diagonal of the
        /// bounds' XZ footprint. That is enough to cross the whole footprint from any start inside
        /// it.
        /// </summary>
        private List<Vector3> GetStepPoints(Bounds baseBounds, Vector3 stepPos, Vector3 sampleDir, FloatRange sampleRange)
        {
            // Only x and z enter, so the height of the bounds is ignored.
            float baseBoundsDiagonal = Mathf.Sqrt(baseBounds.size.x * baseBounds.size.x +
                                                  baseBounds.size.z * baseBounds.size.z);
            var results = new List<Vector3>();
            float distAlongSegment = 0f;
            for (int i = 0; ; i++)
            {
                // A new random step is drawn for each sample and added to the running distance,
                // so points advance monotonically along the direction.
                float segmentLength = sampleRange.randomValue;
                // Clamping the step below the diagonal means sample 1 always fits, so every list
                // holds at least points 0 and 1. The loop ends once the summed distance passes the
                // diagonal, which needs a positive step.
                if (i > 0) { distAlongSegment += Mathf.Min(0.99f * baseBoundsDiagonal, segmentLength); }
                // With a diagonal of 10 and a fixed step of 4, the distances are 0, 4 and 8, then
                // 12 breaks, giving three points. A step of 20 is clamped to 9.9, giving points at
                // 0 and 9.9 only.
                if (distAlongSegment > baseBoundsDiagonal)
                { break; }
                var samplePoint = stepPos + sampleDir * distAlongSegment;
                results.Add(samplePoint);
            }
            return results;
        }

    }
}
