/*
 * Builds the geometry for water areas from their shapes. The main map gets a flat water surface at
 * each shape's highest shoreline height, a finely tessellated bottom with terrain reaction, a
 * caustics layer reusing the bottom meshes, drape meshes, optional trees and floating props, and a
 * navigation object. The farscape gets a reoffset surface generated with mogType.Renderer. The
 * overrides of defaultHeight, defaultSlope, slopeBlend and the noise members supply the values
 * that HeightDataProvider reads from a HeightAreaBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using meldefen.Meshing;
using meldefen.Regiments;
using Priority_Queue;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Mapping
{
    public class WaterArea : HeightAreaBase
    {
        public WaterAreaParameters parameters;

        public override string prefix { get { return "Water_"; } }

        /// <summary>
        /// HeightDataProvider takes this as its flat level, so for water areas flatLevel is
        /// parameters.bottomHeight.
        /// </summary>
        public override float defaultHeight { get { return parameters.bottomHeight; } }

        public override float defaultSlope { get { return parameters.slopeLength; } }

        public override float slopeBlend { get { return parameters.slopeBlend; } }

        protected override void Reset()
        {
            base.Reset();
            areaColor = Color.blue;
        }

        /// <summary>
        /// Main-map and farscape objects are returned together, and either part is empty when its
        /// shape list is.
        /// </summary>
        public override List<GameObject> Generate()
        {
            var gos = new List<GameObject>();

            gos.AddRange(GenerateMainMap());

            gos.AddRange(GenerateFarscape());

            return gos;
        }

        List<GameObject> GenerateMainMap()
        {
            var gos = new List<GameObject>();

            var waterShapes = GetMShapes(AreaDataAggregator.active.ProcessWater);
            // With no water shapes in the main map nothing else is built, including the nav
            // shapes.
            if (waterShapes.Count == 0)
                return gos;

            //--gen equipotential surface for top of map and index geo --//

            var atSurfaceShapes = GetWaterShapes(waterShapes);

            // The surface mesh is built from the flattened shapes rather than waterShapes, using
            // the WaterSurface alignment mode.
            var atSurfaceMaker = new MeshAreaConstructor();
            atSurfaceMaker.alignVerticesToHeightmap = eAlignMode.WaterSurface;
            atSurfaceMaker.SetExtraTesselation(10);
            atSurfaceMaker.AddShapes(atSurfaceShapes);
            var atSurfaceMeshes = atSurfaceMaker.Generate();


            var atSurfaceMOCon = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_WATER_BIT_OFFSET, atSurfaceMeshes, parameters.waterMat);
            var atSurfaceGOs = atSurfaceMOCon.Generate(MeshObjectGenerator.mogType.Both);

            // Surface objects are lifted by waterYOffset after generation, on top of the height
            // taken from the shoreline.
            atSurfaceGOs.ForEach(wr => wr.transform.position += Vector3.up * parameters.waterYOffset);

            gos.AddRange(atSurfaceGOs);

            //-- Generate high-tesselation bottom --//

            var bottomMaker = new MeshAreaConstructor();
            bottomMaker.SetExtraTesselation(1 * parameters.extraTessStep);
            // Adds regular points every 3 units over the slope band from -slopeBlend/2 to
            // defaultSlope/2; with slopeBlend 4 and slopeLength 10 this is GetSlope(-2, 5).
            bottomMaker.AddCustomGeoPoints(GetExtraGeoPoints(3f, -slopeBlend * 0.5f, defaultSlope * 0.5f));
            // The bottom uses the original shapes, not the flattened ones.
            bottomMaker.AddShapes(waterShapes);
            var bottomMeshes = bottomMaker.Generate();
            var bottomMOCon = new MeshObjectGenerator(prefix + "BottomMesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, bottomMeshes, parameters.bottomMat);
            var bottomGOs = bottomMOCon.Generate(MeshObjectGenerator.mogType.Both);

            gos.AddRange(bottomGOs);

            // Only the bottom objects get a TerrainReactionController.
            AddTerrainReaction(bottomGOs);


            //-- Generate caustic mesh --//

            var causticsMOCon = new MeshObjectGenerator(prefix + "CausticsMesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, bottomMeshes, parameters.causticsMat);
            // Caustics reuse the bottom meshes with another material and are generated with
            // mogType.Renderer rather than Both.
            var causticsGOs = causticsMOCon.Generate(MeshObjectGenerator.mogType.Renderer);

            gos.AddRange(causticsGOs);

            //-- Generate drape mesh --//

            gos.AddRange(GenerateDrape(waterShapes, bottomMeshes));

            //-- Trees --//

            if (parameters.genTrees)
            {
                // Trees follow each shape's outer boundary; holes are not used.
                var paths = waterShapes.Select(s => s.boundaryPath).ToList();

                gos.Add(AreaUtils.ConstructTreePaths(prefix + "Trees", paths, parameters.treePathStep, parameters.treePathScatter, parameters.treeParameters));
            }

            if (parameters.genInnerTrees)
            {
                gos.Add(AreaUtils.ConstructSwampTrees(prefix + "Trees", waterShapes, parameters.InnerTreesDistribStep, parameters.InnerTreesDisturb01, parameters.treeParameters, null));
            }

            if (parameters.genWaterProps)
            {
                // The lambda passes waterPropScaleMod, so each prop's scale is multiplied by a
                // random value from that range.
                gos.Add(ConstructWaterProps(prefix + "WaterProps", waterShapes, parameters.waterPropDistribStep, parameters.waterPropDisturb01, parameters.waterPropParameters,
                    dpt => WaterPropTRSPostProcess(dpt, parameters.waterPropScaleMod)
                    ));
            }


            // Passable water is registered as open ground; otherwise it counts as no-land
            // (water).
            gos.Add(NavShapes.Make(parameters.isLandPassable ? eNavType.Open : eNavType.NoLand, waterShapes).gameObject);

            return gos;
        }

        List<MShape> GetWaterShapes(List<MShape> shapes)
        {
            var waterShapes = new List<MShape>();

            foreach (var mshape in shapes)
            {
                // The boundary is sampled along its length and the highest coarse height wins;
                // sampled heights of 2, 3.5 and 1 give 3.5.
                var maxHeight = mshape.boundary.GetPointsAlongPath(5).Select(p => MapHeightQueries.GetCoarseHeightAt(p, false)).Max();

                var newBound = new MPath(mshape.boundary.Select(p => p.CopySetY(maxHeight)).ToList(), false);
                // Holes are flattened to the same height, so the surface stays one plane per
                // shape.
                var newHoles = mshape.holes.Select(h => new MPath(h.points.Select(p => p.CopySetY(maxHeight)).ToList(), false)).ToList();
                waterShapes.Add(new MShape(newBound, newHoles));
            }

            return waterShapes;
        }

        List<GameObject> GenerateFarscape()
        {
            var gos = new List<GameObject>();

            // Farscape shapes come from ClipToFarscape rather than ProcessWater and go through a
            // separate offset before meshing.
            var farscapeShapes = GetMShapes(AreaDataAggregator.active.ClipToFarscape);

            if (farscapeShapes.Count == 0)
                return gos;

            //-- Reoffset shape --//

            var reoffsetter = new ShapeOffset(parameters.farscapeReoffset);
            reoffsetter.AddShapes(farscapeShapes);
            reoffsetter.Execute();
            // The reoffset result replaces the clipped shapes for the rest of the method.
            farscapeShapes = reoffsetter.result_mShapes;

            var farMeshMaker = new MeshAreaConstructor();
            // The distant surface uses PositiveOnly alignment and a coarser tessellation of 25,
            // and it gets the same waterYOffset lift as the main surface.
            farMeshMaker.alignVerticesToHeightmap = eAlignMode.PositiveOnly;
            farMeshMaker.SetExtraTesselation(25f);
            farMeshMaker.AddShapes(farscapeShapes);
            var farMeshes = farMeshMaker.Generate();

            var farMOCon = new MeshObjectGenerator(prefix + "FarMesh", GLOBALS.LAYER_WATER_BIT_OFFSET, farMeshes, parameters.waterMat);
            var farGOs = farMOCon.Generate(MeshObjectGenerator.mogType.Renderer);

            farGOs.ForEach(wr => wr.transform.position += Vector3.up * parameters.waterYOffset);

            gos.AddRange(farGOs);

            return gos;
        }


        List<GameObject> GenerateDrape(List<MShape> mShapes, List<Mesh> bottomMeshes)
        {
            var gos = new List<GameObject>();

            // The first drape follows the bottom meshes and uses drapeMat.
            gos.AddRange(AreaUtils.GenerateDrape(prefix, bottomMeshes, parameters.drapeMat));

            var drapeMaker1 = new MeshAreaConstructor();
            drapeMaker1.alignVerticesToHeightmap = eAlignMode.Direct;
            drapeMaker1.AddShapes(mShapes);

            var drapeMaker2 = new MeshAreaConstructor();
            drapeMaker2.alignVerticesToHeightmap = eAlignMode.None; //to make 100% sure there won't be any height noise

            // Shapes are offset by -(slopeBlend + 0.05 * defaultSlope); with slopeBlend 4 and
            // slopeLength 10 the offset is -4.5, and this drape uses drapeCut.
            drapeMaker2.AddShapes(mShapes.Offset(-slopeBlend - defaultSlope * 0.05f));
            gos.AddRange(AreaUtils.GenerateDrape(prefix, drapeMaker2.Generate(), parameters.drapeCut));

            return gos;
        }

        void AddTerrainReaction(List<GameObject> gos)
        {
            foreach (var go in gos)
            {
                var reaction = go.AddComponent<TerrainReactionController>();
                // Each bottom object gets its own controller, set from
                // parameters.terrReactionParams.
                reaction.parameters = parameters.terrReactionParams;
            }
        }

        /// <summary>
        /// Always true, so a HeightDataProvider built from a water area always copies its noise
        /// settings.
        /// </summary>
        public override bool hasHeightNoise { get { return true; } }
        public override void GetHeightNoiseParams(out float perlinValue, out float perlinStep)
        {
            perlinStep = parameters.perlinStep;
            perlinValue = parameters.heightNoiseVal;
        }

        protected List<Vector3> GetExtraGeoPoints(float step, float outerOffset, float innerOffset)
        {
            var geoShapes = GetSlope(outerOffset, innerOffset);
            // Points from every slope shape are joined into one flat list.
            return geoShapes.Select(s => s.GenerateRegularPoints(step, step)).ToFlatList();
        }

        protected GameObject ConstructWaterProps(string name, List<MShape> shapes, float distrStep, float disturb01, List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
        {
            var validator = new BasicValidator();

            var distr = new ByAreaRegularDistributor(shapes, distrStep, disturb01, distribs, validator);
            distr.DPTPostProcessFunc = trsPostProc;
            distr.rotationMode = DistributorBase.eRotationMode.Identity;
            // Map alignment is off, which leaves the height of each point to the post-process that
            // GenerateMainMap supplies.
            distr.alignToMap = false;
            var areaProposal = distr.Distribute();

            var builder = new LODChunker(distribs);
            return builder.GenerateChunks(name, areaProposal);
        }

        protected DistributorPoint WaterPropTRSPostProcess(DistributorPoint dpt, FloatRange scaleRange)
        {
            dpt.extraScale *= scaleRange.randomValue;
            // Y is replaced by waterYOffset as an absolute value, while X and Z are kept.
            dpt.trs = dpt.trs.CopySetT(dpt.trs._T().CopySetY(parameters.waterYOffset));
            return dpt;
        }
    }
}
