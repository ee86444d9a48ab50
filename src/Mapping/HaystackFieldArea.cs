/*
 * Generates fields with haystacks, for the main map and for the far scenery. On the main map,
 * fields are either meshed whole with one FieldData each, or subdivided into plots with divider
 * meshes between them. Haystacks are then laid in rows on the fields or plots. The farscape always
 * subdivides and meshes only the plots, with no dividers or haystacks.
 */
using System;
using System.Collections.Generic;
using MoreLinq;
using UnityEngine;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using meldefen.Meshing;

namespace meldefen.Mapping
{
    public class HaystackFieldArea : FieldAreaBase
    {
        public HaystackFieldAreaParameters parameters;

        public override string prefix { get { return "Haystack_"; } }

		protected override void Reset()
		{
			base.Reset();
			this.areaColor = new Color(0.7f, 1f, 0);
		}

        public override List<GameObject> Generate()
        {
            var compiled = new List<GameObject>();

            compiled.AddRange(GenerateMainMap());
            compiled.AddRange(GenerateFarscape());

            return compiled;
        }

        protected virtual List<GameObject> GenerateMainMap()
        {
            var compiled = new List<GameObject>();

            if (parameters.haystackParameters == null || parameters.haystackParameters.Count == 0)
            {
                throw new Exception(this.gameObject.name + " is a tree area with no tree types assigned");
            }

            List<MShape> mShapes;

            // allowShapesOnHillTop selects which aggregator processor supplies the field shapes.
            if (allowShapesOnHillTop)
            {
                mShapes = GetMShapes(AreaDataAggregator.active.ProcessFields, true, true);
            }
            else
            {
                mShapes = GetMShapes(AreaDataAggregator.active.ProcessFields_NoHillTop, true, true);
            }

            if (mShapes.Count == 0)
            {
                return compiled;
            }

            if (!parameters.subdivideFields)
            {
                // Without subdivision each whole shape gets one FieldData, so meshes and data stay
                // one to one.
                var fieldDatas = FieldData.GetFieldDatas(mShapes.Count);
                var meshes = MakeFieldMeshes(mShapes, fieldDatas, parameters.innerOffset);
                compiled.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, meshes));

                compiled.Add(ConstructHaystacks("Haystacks", mShapes));

            }
            else
            {
                List<MShape> subDivShapes, dividerShapes;
                List<MPath> dividerStrips;
                List<FieldData> fdatas;

                // Haystacks are placed on the plots only, and the divider shapes are meshed
                // separately.
                SubdivideShapes(mShapes, parameters.subdivX, parameters.subdivZ, parameters.dividerWidth, 
                    out subDivShapes, out dividerShapes, out dividerStrips, out fdatas);


                var meshes = MakeFieldMeshes(subDivShapes, fdatas, parameters.innerOffset);
                compiled.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, meshes));

                // The divider blend scales with the widest possible divider. For example, with a
                // blend fraction of 0.5 and a width range whose ceiling is 4, the offset is 2.
                var dMeshes = MakeDividerMeshes(dividerShapes, parameters.dividerBlendFrac * parameters.dividerWidth.ceil);
                compiled.AddRange(MakeDividers(dMeshes, parameters.dividerMat, parameters.dividerDrapeMat));

                compiled.Add(ConstructHaystacks("Haystacks", subDivShapes));
            }

            return compiled;
        }

        private List<GameObject> GenerateFarscape()
        {
            var compiled = new List<GameObject>();
            var mShapes = GetMShapes(AreaDataAggregator.active.ProcessFarFields, true, true);

            if (mShapes.Count == 0)
            {
                return compiled;
            }

            List<MShape> subDivShapes, dividerShapes;
            List<MPath> dividerStrips;
            List<FieldData> fdatas;

            // The ranges are doubled, so farscape plots come out about twice as large as main-map
            // plots.
            var subdivXDoubled = parameters.subdivX * 2f;
            var subdivZDoubled = parameters.subdivZ * 2f;
            // Only the plots and their FieldData are used from this call. The divider shapes are
            // not meshed in the farscape.
            SubdivideShapes(mShapes, subdivXDoubled, subdivZDoubled, parameters.dividerWidth, 
                out subDivShapes, out dividerShapes, out dividerStrips, out fdatas);

            var farMeshes = MakeFarFieldMeshes(subDivShapes, fdatas, parameters.innerOffset);
            compiled.AddRange(MakeFields(parameters.fieldMat, parameters.drapeMat, farMeshes));

            return compiled;
        }

        /// <summary>
        /// The shapes are first offset by innerOffset, the same value used to blend the field
        /// meshes. For each shape a random haystack type is picked, row spacing is drawn, and one
        /// of 16 fixed rotations is chosen. All results are then chunked under one GameObject.
        /// </summary>
        protected virtual GameObject ConstructHaystacks(string name, List<MShape> shapes)
        {
            var treeValidator = new TreeValidator();
            var allResults = new List<DistributorResult>();
            
            var offsetted = shapes.Offset(parameters.innerOffset);
            foreach (var mShape in offsetted)
            {
                var toPlace = parameters.haystackParameters.GetRandom();
                
                bool randomMixStack = UnityEngine.Random.value > 0.5f;
                // Each field varies its spacing by 0.8 to 1.2 times the setting. For example, a
                // spacing of 10 gives anywhere from 8 to 12.
                float distBtStack = UnityEngine.Random.Range(0.8f, 1.2f) * parameters.distBetweenStacks;
                float distBtRows = UnityEngine.Random.Range(0.8f, 1.2f) * parameters.distBetweenRows;
                // The rotation is drawn once per field, so every row within a field shares an
                // orientation.
                var rotationQ = QuaternionExtensions.GetRandomFixedRotation(16);

                var distributor = new ByRowsDistributor(mShape, toPlace, distBtStack, distBtRows, rotationQ, randomMixStack, treeValidator);
                distributor.rotationMode = DistributorBase.eRotationMode.Fixed16;
                distributor.DPTPostProcessFunc = PostProcessDistribution;

                allResults.AddRange(distributor.Distribute());
            }
            
            var chunker = new IndirectChunker();
            return chunker.GenerateChunks(name, allResults);
        }

        private DistributorPoint PostProcessDistribution(DistributorPoint dpt)
        {
            // The jitter radius uses the configured spacings, not the per-field random ones. For
            // example, with rows at 10 and stacks at 6, the radius is 6 / 5 = 1.2.
            var placementDisturb = Mathf.Min(parameters.distBetweenRows, parameters.distBetweenStacks) / 5f;
            dpt.trs = dpt.trs.CopySetT(dpt.trs._T().RandomizeCircular(placementDisturb));

            return dpt;
        }
    }
}
