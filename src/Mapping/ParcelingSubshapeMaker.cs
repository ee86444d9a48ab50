/*
 * Base for subshape makers that cut shapes into parcels by recursive splitting. Subclasses supply
 * the initial shapes and call GenerateParcelers, which wraps each shape in a RecursiveSplitter
 * configured with the split offsets and with limits from GetParcelerLimits. They then call
 * ParseFinalParcels to flatten the final parcels and split lines of every splitter into two lists.
 */
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using meldefen.Mapping.Parceling;
using Kino;
using UnityEngine;
using UnityEngine.Assertions;

namespace meldefen.Mapping
{
    public abstract class ParcelingSubshapeMaker : BaseSubshapeMaker
    {
        /// <summary>
        /// These three values become the splitting limits through GetParcelerLimits.
        /// </summary>
        [Header("Constraints: ")] public float minArea = 5000f;
        public float minEdgeLength = 20f;

        /// <summary>
        /// Both offset ranges go into SplitLineSettings together with the splitter width. The
        /// default external offset range is the single value 0.5.
        /// </summary>
        public FloatRange split_ExtPointOffset = new FloatRange(.5f, .5f);
        public FloatRange split_MidPointOffset;

        public int maxGeneration = 4;

        /// <summary>
        /// This overload takes its limits from GetParcelerLimits, so overriding that method also
        /// changes the limits used here.
        /// </summary>
        protected virtual List<RecursiveSplitter> GenerateParcelers(List<MShape> initialShapes,
            float openPathWidth)
        {
            ParcelerLimits limits = GetParcelerLimits();
            return GenerateParcelers(initialShapes, limits, openPathWidth);
        }

        protected virtual List<RecursiveSplitter> GenerateParcelers(List<MShape> initialShapes,
            ParcelerLimits limits,
            float spliterWidth)
        {
            var parcelers = new List<RecursiveSplitter>();
            var splitParams = new SplitLineSettings(spliterWidth, split_ExtPointOffset, split_MidPointOffset);

            foreach (var ish in initialShapes)
            {
                // Creates one splitter per input shape, and all splitters share the same settings
                // and limits. An empty input gives an empty list.
                var parCel = new RecursiveSplitter(ish, splitParams, limits.limits, limits.degenerationConditions);
                parcelers.Add(parCel);
            }

            return parcelers;
        }

        protected virtual ParcelerLimits GetParcelerLimits()
        {
            return new ParcelerLimits(minArea, minEdgeLength, maxGeneration);
        }

        /// <summary>
        /// Collects the final parcel shapes and split-line paths of every splitter, in splitter
        /// order. Both lists are newly allocated, so callers may clear them without affecting the
        /// splitters' own lists.
        /// </summary>
        protected virtual void ParseFinalParcels(List<RecursiveSplitter> finalparcelers,
            out List<MShape> parcelShapes,
            out List<MPath> parcelLines)
        {
            parcelShapes = new List<MShape>();
            parcelLines = new List<MPath>();
            foreach (var pr in finalparcelers)
            {
                for (var f = 0; f < pr.finalParcels.Count; f++)
                {
                    parcelShapes.Add(pr.finalParcels[f].shape);
                }

                for (var f = 0; f < pr.finalSplitLines.Count; f++)
                {
                    parcelLines.Add(pr.finalSplitLines[f].path);
                }
            }
        }
    }
}
