/*
 * Generates forest clearings. Their shapes are split at random into one group per decal material,
 * each group gets its own decal mesh, and one more drape mesh covers every clearing. Optional
 * scattered trees and always-present clutter props follow, each built over the full set of
 * clearing shapes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using meldefen.Meshing;

namespace meldefen.Mapping
{
    public class ForestClearingArea : AreaBase
    {
        public ForestClearingAreaParameters parameters;

        public override string prefix { get { return "Clearing_"; } }

		protected override void Reset()
		{
			base.Reset();
			this.areaColor = new Color(0.5f, 0.55f, 0f, 1f);
		}

        public override List<GameObject> Generate()
        {
            var compiled = new List<GameObject>();
            var mShapes = GetMShapes(AreaDataAggregator.active.ProcessClearings, false, true);

            if (mShapes.Count == 0)
            {
                return compiled;
            }

            // The split yields one group per decal material, and the loop below relies on
            // splits[i] existing for each material index.
            var splits = mShapes.SplitRandomly(parameters.decalMaterials.Count);

            for (int i = 0; i < parameters.decalMaterials.Count; ++i)
            {
                compiled.AddRange(DecalPass(parameters.decalMaterials[i], splits[i], GLOBALS.LAYER_TERRAIN_BIT_OFFSET));
            }
            
            // The drape pass covers every clearing on the drape effects layer, while the decal
            // groups use the terrain layer.
            var drapePass = DecalPass(parameters.drapeMat, mShapes, GLOBALS.LAYER_DRAPEFX_BIT_OFFSET);
            // Every drape object gets AutoHideInEditor, which the decal meshes do not.
            drapePass.ForEach(g => g.AddComponent<AutoHideInEditor>());

            compiled.AddRange(drapePass);

            if (parameters.genTrees)
            {
                // Trees here are scattered by a density per 100 m rather than placed on a regular
                // grid.
                compiled.Add(AreaUtils.ConstructScatteredTrees(prefix + "Trees", parameters.treesPer100m, parameters.treeParameters, 
                    mShapes, dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
            }

            compiled.Add(ConstructProps(prefix + "ClearingProps", mShapes, parameters.clutterStep, parameters.clutterDisturb01, 
                parameters.clutterParameters));

            return compiled;
        }
		
        protected virtual List<GameObject> DecalPass(Material decalMat, List<MShape> shapes, int layer)
        {
            var builder = new MeshAreaConstructor();
            builder.SetBlendIterations(parameters.blendOffset, 1);
            builder.AddShapes(shapes);

            builder.uvCoordsByMaxBounds = true;

            var mshs = builder.Generate();

            var mog = new MeshObjectGenerator(prefix + "Mesh" + decalMat.name, layer, mshs, decalMat);
            return mog.Generate(MeshObjectGenerator.mogType.Renderer, true);
        }

        /// <summary>
        /// Places props on a regular grid over the shapes. Positions are disturbed by disturb01,
        /// each prop gets a random rotation aligned to the map, and all results are chunked into
        /// one returned GameObject.
        /// </summary>
        protected GameObject ConstructProps(string name, List<MShape> shapes, float distrStep, float disturb01, List<IDistributable> distribs)
        {
            var validator = new BasicValidator();

            var distributor = new ByAreaRegularDistributor(shapes, distrStep, disturb01, distribs, validator);
            distributor.rotationMode = DistributorBase.eRotationMode.Random;
            distributor.alignToMap = true;

            var distributed = distributor.Distribute();
            var chunker = new IndirectChunker();

            return chunker.GenerateChunks(name, distributed);
        }
    }
}
