/*
 * Generates a forest area in three independent passes: the playable main map, a mid-distance ring
 * and the far scenery. Their objects are concatenated in that order. The main map gets a ground
 * mesh, trees, optional bushes and a navigation shape. The ring gets only sparser, larger trees.
 * The farscape gets a layered mesh aligned to the distant terrain. GetOpenPathWidth reports
 * openPathWidth from the parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Meshing;
using meldefen.Math3d;

namespace meldefen.Mapping
{
    public class ForestArea : AreaBase
    {
        public ForestAreaParameters parameters;
        public override string prefix { get { return "Forest_"; } }

        public override float GetOpenPathWidth()
        {
            return parameters.openPathWidth;
        }

        protected override void Reset()
        {
            base.Reset();
            this.areaColor = Color.green;
        }

        public override List<GameObject> Generate()
        {
            var compiledObjs = new List<GameObject>();

            compiledObjs.AddRange(GenerateMainMap());
            compiledObjs.AddRange(GenerateMidMap());
            compiledObjs.AddRange(GenerateFarscape());

            return compiledObjs;
        }

        /// <summary>
        /// Throws if no tree types are set. Returns an empty list when there are no shapes.
        /// </summary>
        protected virtual List<GameObject> GenerateMainMap()
        {
            if (parameters.treeParameters == null || parameters.treeParameters.Count == 0)
            {
                throw new Exception(this.gameObject.name + " is a tree area with no tree types assigned");
            }

            var compiledObjs = new List<GameObject>();

            // The same shapes are fetched twice. The uncut set feeds the ground mesh, and the copy
            // clipped to the play map feeds trees, bushes and the navigation shape.
            var mShapes = GetMShapes(AreaDataAggregator.active.ProcessForest_Base, true, true);
            var mCutShapes = ClipToPlayMap(GetMShapes(AreaDataAggregator.active.ProcessForest_Base, true, true));

            // Only the uncut count is tested, so the clipped list can still be empty past this
            // point.
            if (mShapes.Count == 0)
            {
                return compiledObjs;
            }

            #region Generate Mesh
            var builder = new MeshAreaConstructor();
            builder.SetBlendIterations(parameters.blendOffset, 1);
            builder.AddShapes(mShapes);

            var mshs = builder.Generate();
            
            var mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, mshs, parameters.areaMat);

            compiledObjs.AddRange(mog.Generate(MeshObjectGenerator.mogType.Renderer, true));
            #endregion

            #region Generate Trees
            
            if(!parameters.treeParameters.IsNullOrEmpty())
            {
                compiledObjs.Add(AreaUtils.ConstructTrees(prefix + "Trees", mCutShapes, parameters.treeDistribStep,
                    parameters.treeDisturb01, parameters.treeParameters, dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
            }

            if (!parameters.bushParameters.IsNullOrEmpty())
            {
                compiledObjs.Add(AreaUtils.ConstructTrees(prefix + "Bushes", mCutShapes, parameters.bushDistribStep, 
                    parameters.bushDisturb01, parameters.bushParameters, dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.bushScaleMod)));
            }
            #endregion

            #region Generate NavMesh
            compiledObjs.Add(NavShapes.Make(parameters.navType, mCutShapes).gameObject);
            #endregion

            return compiledObjs;
        }

        /// <summary>
        /// Performs the same tree-type check as the main map and throws on the same condition.
        /// </summary>
        protected virtual List<GameObject> GenerateMidMap()
        {
            if (parameters.treeParameters == null || parameters.treeParameters.Count == 0)
            {
                throw new Exception(this.gameObject.name + " is a tree area with no tree types assigned");
            }

            var compiledObjs = new List<GameObject>();
            var mCutShapes = ClipToMidMap(GetMShapes(AreaDataAggregator.active.ProcessForest_Base, true, true));

            if (mCutShapes.Count == 0)
            {
                return compiledObjs;
            }

            // Trees in the ring are drawn twice as large and spaced 1.5 times as far apart. For
            // example, a step of 10 becomes 15. No ground mesh or navigation shape is built here.
            var treeScale = parameters.treeScaleMod * 2f;
            var distStep = parameters.treeDistribStep * 1.5f;

            if (!parameters.treeParameters.IsNullOrEmpty())
            {
                compiledObjs.Add(AreaUtils.ConstructTrees(prefix + "MidTrees", mCutShapes, distStep, 
                    parameters.treeDisturb01, parameters.treeParameters, dpt => AreaUtils.ScaleTRSPostProcess(dpt, treeScale)));
            }

            return compiledObjs;
        }

        protected virtual List<GameObject> GenerateFarscape()
        {
            var compiledObjs = new List<GameObject>();
            // Not cut to the map first, as the other passes are: the farscape lies outside it.
            var mCutShapes = ClipToFarMap(GetMShapes(null, true, true));

            if (mCutShapes.Count == 0)
            {
                return compiledObjs;
            }

            // Grid points at geoStep spacing give the mesh interior vertices. Each mesh is then
            // passed to AlignVertices.
            var builder = new MeshAreaConstructor();

            builder.AddShapes(mCutShapes);
            builder.AddCustomGeoPoints(Queries.GetRegularPointsInShape(mCutShapes, SceneFarscape.geoStep, SceneFarscape.geoStep));
            
            var mshs = builder.Generate();

            foreach (var msh in mshs)
            {
                SceneFarscape.active.AlignVertices(msh);
            }

            // The aligned meshes are stacked into layerCount layers, offset by perLayerOffset, and
            // each vertex records its layer fraction in the y of UV4.
            var layers = Meshing.MeshMultilayer.MakeLayers(mshs, parameters.layerCount, parameters.perLayerOffset, eLayerFracIDType.UV4y);

            var mog = new MeshObjectGenerator(prefix + "FarMesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, layers, parameters.farscapeMat);

            compiledObjs.AddRange(mog.Generate(MeshObjectGenerator.mogType.Renderer, true));

            return compiledObjs;
        }

        protected List<MShape> ClipToPlayMap(List<MShape> subj)
        {
            return AreaDataAggregator.active.ClipToMap(subj, true);
        }

        /// <summary>
        /// The ring is the full map path minus the playable path. Intersecting the forest with it
        /// keeps only the forest between the play area and the map edge.
        /// </summary>
        protected List<MShape> ClipToMidMap(List<MShape> subj)
        {
            var mapPathClipper = new ShapeClip();
            mapPathClipper.AddPath(MapInfo.GetPath(), ClipperShapeBase.PathType.Subject, true);
            mapPathClipper.AddPath(MapInfo.GetPlayPath(), ClipperShapeBase.PathType.Clip, true);
            mapPathClipper.Execute(ShapeClip.CutType.Diff);

            var mapRing = mapPathClipper.result_mShapes;

            var forestClipper = new ShapeClip();
            forestClipper.AddShapes(subj, ClipperShapeBase.PathType.Subject);
            forestClipper.AddShapes(mapRing, ClipperShapeBase.PathType.Clip);
            forestClipper.Execute(ShapeClip.CutType.Intersect);

            return forestClipper.result_mShapes;
        }

        protected List<MShape> ClipToFarMap(List<MShape> subj)
        {
            return SceneFarscape.ClipShapeToFarscape(subj);
        }

        
    }
}
