/*
 * Cuts a shape into parcels recursively and depth-first. Both constructors store their settings
 * and start splitting at once, so the results are complete when the constructor returns. A parcel
 * that fails any end condition is final: it is kept unless it also fails a degeneration condition.
 * Otherwise a random split line from SplitLineMaking is recorded, the parcel is cut along it, and
 * each piece is processed the same way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class RecursiveSplitter : AbstractSplitter, ISplitter
    {
        public List<IParcelEndCondition> endConditions;
        public List<IParcelEndCondition> degenConditions;
        public SplitLineSettings splitLineSettings;

        public RecursiveSplitter(MShape initialShape, SplitLineSettings splitLineSettings, IParcelEndCondition endCondition)
        {
            this.initialShape = initialShape;
            // This constructor leaves degenConditions null, so no final parcel is discarded as
            // degenerate.
            endConditions = new List<IParcelEndCondition>() {endCondition};
            this.splitLineSettings = splitLineSettings;

            finalParcels = new List<IParcel>();
            finalSplitLines = new List<SplitLine>();

            StartSplitting();
        }

        public RecursiveSplitter(MShape initialShape, SplitLineSettings splitLineSettings, List<IParcelEndCondition> endConditions, List<IParcelEndCondition> degenConditions = null)
        {
            this.initialShape = initialShape;
            this.endConditions = endConditions;
            this.degenConditions = degenConditions;
            this.splitLineSettings = splitLineSettings;

            finalParcels = new List<IParcel>();
            finalSplitLines = new List<SplitLine>();

            StartSplitting();
        }

        protected override void Split(IParcel parcel)
        {
            if (!IsSplittable(parcel))
            {
                if (!IsDegenerate(parcel))
                {
                    finalParcels.Add(parcel);
                }

                return;
            }

            SplitLine splitLine = FormSplitLine(parcel);

            // When the line misses the parcel, the parcel is neither kept nor split further, so
            // its area is absent from finalParcels.
            if (splitLine.degenerateSplitLine)
            {
                return;
            }

            finalSplitLines.Add(splitLine);

            List<IParcel> splitResult = parcel.SplitParcel(splitLine);
            splitResult.ForEach(p => Split(p));
        }

        protected virtual bool IsSplittable(IParcel parcel)
        {
            // All returns true for an empty list. With no end conditions, every parcel counts as
            // splittable and recursion continues until split lines degenerate.
            return endConditions.All(ec => ec.IsValid(parcel));
        }

        protected virtual bool IsDegenerate(IParcel parcel)
        {
            if (degenConditions == null || degenConditions.Count == 0)
            {
                return false;
            }

            // A parcel is degenerate when at least one degeneration condition fails, for example
            // when it falls below half the minimum area.
            return !degenConditions.All(dc => dc.IsValid(parcel));
        }

        protected virtual SplitLine FormSplitLine(IParcel targetParcel)
        {
            return SplitLineMaking.FormSplitLine(targetParcel, splitLineSettings);
        }
    }
}
