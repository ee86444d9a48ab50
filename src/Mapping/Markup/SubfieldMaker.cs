/*
 * Splits parcels and hedge lines among target areas. ProcessParcelShapes first drops paths outside
 * the SubshapeLimits. It then sends each closed path to the haystack, meadow or plain field group
 * using seeded rolls, and each open path to the first or second tree area. Each group becomes a
 * holder under a per-pass folder of its target. GetCutShapes grows water, urban, tree, orchard and
 * hedge shapes by cutPathWidth and unions them with road shapes; Cut subtracts such shapes from
 * base shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Clipper2Lib;

using UnityEngine;

using meldefen.Mapping.Markup.TensorShapes;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup
{
    public class SubfieldMaker : BaseSubshapeMaker
    {
        /// <summary>
        /// Offset distance applied to every obstacle shape in GetCutShapes.
        /// </summary>
        public float        cutPathWidth            = 5f;

        [Space(3), Header("Parameters")]
        public StreamlineTracerConfig
                            traceConfig;

        public SubshapeLimits
                            limits;

        [Space(3), Header("Source")]
        public AreaBase              sourceArea;

        [Space(3), Header("Targets")]
        public AreaBase              targetFieldArea;
        public AreaBase              targetMeadowArea;
        public AreaBase              targetHaystackArea;
        public HedgeArea             targetTreeArea;
        public HedgeArea             targetSecTreeArea;

        /// <summary>
        /// Chance that an open path goes to targetTreeArea; the rest go to targetSecTreeArea.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float        hedgingChance           = 0.25f;

        [Range(0.0f, 1.0f)]
        public float        meadowChance            = 0.2f;

        /// <summary>
        /// Checked before meadowChance, so a path that hits both becomes a haystack field.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float        haystackChance          = 0.05f;

        public override void Generate()
        {
        }

        private List<MShape> Cut(List<MShape> baseShapes, List<MShape> cutShapes)
        {
            ShapeClip clipper = new ShapeClip();
            clipper.AddShapes(baseShapes, ClipperShapeBase.PathType.Subject);
            clipper.AddShapes(cutShapes, ClipperShapeBase.PathType.Clip);

            clipper.Execute(ShapeClip.CutType.Diff);
            return clipper.result_mShapes;
        }

        private List<MShape> GetCutShapes()
        {
            ShapeOffset offsetter = new ShapeOffset(cutPathWidth);

            offsetter.AddShapes(AreaDataAggregator.active.waterShapes);
            offsetter.AddShapes(AreaDataAggregator.active.urbanShapesAsIs);
            offsetter.AddShapes(AreaDataAggregator.active.GetAllShapes(AreaDataAggregator.active.treeAreas));
            offsetter.AddShapes(AreaDataAggregator.active.GetAllShapes(AreaDataAggregator.active.orchardAreas));
            offsetter.AddShapes(AreaDataAggregator.active.GetAllShapes(AreaDataAggregator.active.hedgeAreas));
            offsetter.Execute();

            // Road shapes join the union as they are, without the cutPathWidth offset.
            return ClipperLibHelpers.ClipUnion(offsetter.result_mShapes, AreaDataAggregator.active.roadShapes);
        }

        private void TracerDoneHandler(StreamlineTracer tracer)
        {
        }

        protected virtual void ProcessParcelShapes(List<MPath> closedPaths, List<MPath> openPaths)
        {
            // Filtering removes items from the caller's lists in place, so the counts below are of
            // the kept paths.
            new SubshapeValidator(limits).FilterSubshapes(closedPaths, openPaths);

            // Both calls reseed with the same rngSeed, so the i-th value is the same in both
            // lists. A path is a haystack when its value is at most 0.05 and a meadow when it is
            // above 0.05 and at most 0.2. With the defaults that gives about 5% haystacks, 15%
            // meadows and 80% fields.
            List<bool>  haystackRolls   = GetRolls(closedPaths.Count,  haystackChance),
                        meadowRolls     = GetRolls(closedPaths.Count,  meadowChance);

            List<MPath> fieldPaths      = new List<MPath>(),
                        meadowFieldPaths = new List<MPath>(),
                        haystackFieldPaths = new List<MPath>();

            for (int i = 0; i < closedPaths.Count; i++)
            {
                if (haystackRolls[i])
                    haystackFieldPaths.Add(closedPaths[i]);

                else if (meadowRolls[i])
                    meadowFieldPaths.Add(closedPaths[i]);

                else
                    fieldPaths.Add(closedPaths[i]);
            }

            // A null target drops its group; an empty group still gets a holder, because
            // MakeHolder always creates the object.
            if (targetFieldArea != null)
                AddSubfieldShape(targetFieldArea, fieldPaths);

            if (targetMeadowArea != null)
                AddSubfieldShape(targetMeadowArea, meadowFieldPaths);

            if (targetHaystackArea != null)
                AddSubfieldShape(targetHaystackArea, haystackFieldPaths);

            // Hedge lines are only made when the first tree area is set. Secondary lines are
            // dropped when targetSecTreeArea is not set.
            if (targetTreeArea != null)
            {
                // Reseeds with the same rngSeed, so open path i is judged on the same random value
                // as closed path i.
                List<bool>   hedgeLinesRolls = GetRolls(openPaths.Count, hedgingChance);
                List<MPath>  firstTreePaths  = new List<MPath>();
                List<MPath>  secondTreePaths = new List<MPath>();

                for (int i = 0; i < openPaths.Count; i++)
                {
                    if (hedgeLinesRolls[i])
                        firstTreePaths.Add(openPaths[i]);
                    else
                        secondTreePaths.Add(openPaths[i]);
                }

                AddTreeLineShape(targetTreeArea, firstTreePaths);
                if (targetSecTreeArea != null)
                    AddTreeLineShape(targetSecTreeArea, secondTreePaths);
            }
        }


        /// <summary>
        /// Returns count flags; each one is true when the next UnityEngine.Random.value from the
        /// rngSeed sequence is at most chance. The result depends only on count, chance and
        /// rngSeed; useRNGSeed is not read. Chance 1 always hits, because value never exceeds 1.
        /// </summary>
        protected List<bool> GetRolls(int count, float chance)
        {
            List<bool> rolls = new List<bool>();

            var initState = UnityEngine.Random.state;
            UnityEngine.Random.InitState(traceConfig.rngSeed);

            for (int i = 0; i < count; i++)
            {
                bool hit = UnityEngine.Random.value <= chance;
                rolls.Add(hit);
            }

            // Restoring the saved state keeps the reseed invisible to other users of
            // UnityEngine.Random.
            UnityEngine.Random.state = initState;

            return rolls;
        }

        protected MapPathHolder AddTreeLineShape(HedgeArea targetArea, List<MPath> paths)
        {
            // Folders are named with PassGUID, so the holders from one pass share a folder that
            // FindOrInitObjectInHierarchy finds again by name.
            return AddShapesUnderFolder(targetArea.gameObject, null, paths, "_HedgeLines_" + PassGUID);
        }

        protected MapPathHolder AddSubfieldShape(AreaBase targetArea, List<MPath> paths)
        {
            return AddShapesUnderFolder(targetArea.gameObject, null, paths, "_Subfields_" + PassGUID);
        }

    }

    /// <summary>
    /// Limits used by SubshapeValidator: area for closed paths, bounding-box side length for closed
    /// paths, and length for open paths.
    /// </summary>
    [Serializable]
    public class SubshapeLimits
    {
        public FloatRange
                            closedAreaLimit         = new FloatRange(25f, 100000000f),           // m^2
                            closedSideLimit         = new FloatRange(5f, 10000f),           // m
                            openLengthLimit         = new FloatRange(5f, 10000f);           // m
    }

    public class SubshapeValidator
    {
        private SubshapeLimits limits;

        public SubshapeValidator(SubshapeLimits limits)
        {
            this.limits = limits;
        }

        public void FilterSubshapes(List<MPath> closedPaths, List<MPath> openPaths)
        {
            FilterClosedPaths(closedPaths);
            FilterOpenPaths(openPaths);
        }

        private void FilterClosedPaths(List<MPath> paths)
        {
            List<MPath> excess = new List<MPath>();
            for (int i = 0; i < paths.Count; i++)
            {
                MPath path = paths[i];

                float surfaceArea = Queries.GetSurfaceArea(path.points);

                // A path that fails the area test is dropped without the side test.
                if (!limits.closedAreaLimit.IsInRange(surfaceArea))
                {
                    excess.Add(path);
                    continue;
                }

                // Sides come from the axis-aligned bounds on X and Z. For example, a 1 m wide
                // strip running 100 m at 45 degrees has bounds of about 71 by 71 m.
                Bounds bounds = path.bounds;
                float minSide = Mathf.Min(bounds.size.x, bounds.size.z);
                float maxSide = Mathf.Max(bounds.size.x, bounds.size.z);
                // Only the smaller side is checked against floor and only the larger against ceil;
                // with 5 to 10000, a 4 by 50 m box is dropped.
                if
                (
                    minSide < limits.closedSideLimit.floor ||
                    maxSide > limits.closedSideLimit.ceil
                )
                {
                    excess.Add(path);
                }
            }
            // Removal waits until after the scan so the index loop is not disturbed; Remove takes
            // the first element that is equal.
            for (int i = 0; i < excess.Count; i++)
                paths.Remove(excess[i]);
        }

        private void FilterOpenPaths(List<MPath> paths)
        {
            List<MPath> excess = new List<MPath>();
            for (int i = 0; i < paths.Count; i++)
            {
                MPath path = paths[i];

                float pathLength = path.length;
                if (!limits.openLengthLimit.IsInRange(pathLength))
                    excess.Add(path);
            }
            for (int i = 0; i < excess.Count; i++)
                paths.Remove(excess[i]);
        }
    }
}
