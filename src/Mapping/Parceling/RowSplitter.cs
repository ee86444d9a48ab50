/*
 * Cuts a parcel into parallel strips in one pass. The row direction comes from rowRotation applied
 * to Vector3.right and flattened to XZ. Lines are placed at steps along stepVec, from the bounds
 * center outward in both directions. Each line is as long as the bounds diagonal, so it spans the
 * parcel at any angle. All lines are subtracted together, and finalParcels and finalSplitLines are
 * replaced by this split's results.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class RowSplitter : AbstractSplitter, ISplitter
    {
        protected Quaternion rowRotation;
        protected float rowStep;
        protected float splitWidth;


        public RowSplitter(MShape initialShape, Quaternion rowRotation, float rowStep, float splitWidth)
        {
            this.initialShape = initialShape;
            this.rowRotation = rowRotation;
            this.rowStep = rowStep;
            this.splitWidth = splitWidth;

            StartSplitting();
        }

        protected override void Split(IParcel parcel)
        {
            Bounds pBounds = parcel.bounds;
            // The diagonal of the horizontal bounds; for example, 30 by 40 gives 50. Centered on a
            // row point, a line of this length spans the box at any direction.
            float lineLength = Mathf.Sqrt(pBounds.size.x * pBounds.size.x + pBounds.size.z * pBounds.size.z);
            Vector3 rowDir = (rowRotation * Vector3.right)._XZ().normalized;
            Vector3 stepVec = rowDir.GetNormOrtoLeft().normalized;

            finalSplitLines = new List<SplitLine>();
            // An even random choice between two layouts. In one, a cut runs through the center and
            // further rows sit full steps away on each side.
            if (Random.value > 0.5f)
            {
                SplitLine centerLine = FormSplitLine(parcel, pBounds.center, rowDir, lineLength);
                if (centerLine != null)
                {
                    finalSplitLines.Add(centerLine);
                }
                finalSplitLines.AddRange(FormSplitLines(parcel, stepVec, rowDir, lineLength, stepVec * rowStep));
                finalSplitLines.AddRange(FormSplitLines(parcel, -stepVec, rowDir, lineLength, -stepVec * rowStep));
            }
            else
            {
                // In the other layout, the first rows sit half a step from the center on each
                // side, so the center lies inside a strip instead of on a cut.
                finalSplitLines.AddRange(FormSplitLines(parcel, stepVec, rowDir, lineLength, stepVec * rowStep * 0.5f));
                finalSplitLines.AddRange(FormSplitLines(parcel, -stepVec, rowDir, lineLength, -stepVec * rowStep * 0.5f));
            }

            finalParcels = parcel.SplitParcel(finalSplitLines);
        }

        private List<SplitLine> FormSplitLines(IParcel parcel, Vector3 stepVec, Vector3 rowDir, float lineLength, Vector3 stepOffset)
        {
            Bounds pBounds = parcel.bounds;
            List<SplitLine> result = new List<SplitLine>();
            Vector3 stepAccum = Vector3.zero;
            Vector3 rowCenter;
            // Always makes at least one line, then continues while the next center plus a quarter
            // step is still inside the bounds. With half-depth 25, an offset of 10 and steps that
            // come out at exactly 10, centers fall at 10 and 20, and the test at 32.5 ends the
            // loop. Each step is rowStep passed through Randomize(33), so spacing varies.
            do
            {
                rowCenter = pBounds.center + stepAccum + stepOffset;
                stepAccum += stepVec * rowStep.Randomize(33);
                SplitLine splitLine = FormSplitLine(parcel, rowCenter, rowDir, lineLength);
                if (splitLine != null)
                {
                    result.Add(splitLine);
                }
            } while (pBounds.Contains(pBounds.center + stepAccum + stepOffset + stepVec * rowStep * 0.25f));
            return result;
        }

        private SplitLine FormSplitLine(IParcel parcel, Vector3 rowCenter, Vector3 rowDir, float lineLength)
        {
            List<Vector3> splitLinePoints = new List<Vector3>();
            splitLinePoints.Add(rowCenter + rowDir * lineLength / 2);
            splitLinePoints.Add(rowCenter - rowDir * lineLength / 2);


            SplitLine splitLine = new SplitLine(parcel, splitLinePoints, splitWidth);
            // A line that misses the parcel comes back as null, and callers skip it.
            return splitLine.degenerateSplitLine ? null : splitLine;
        }
    }
}
