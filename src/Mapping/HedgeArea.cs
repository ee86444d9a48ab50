/*
 * Generates hedges: rows of trees along the area's open paths, an optional ground mesh under the
 * hedge shapes, and a navigation shape. Before trees are placed, the paths are cut wherever they
 * cross water, roads or urban shapes. GetOpenPathWidth reports openPathWidth from the parameters.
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
    public class HedgeArea : AreaBase
    {
        public HedgeAreaParameters parameters;

        public override string prefix { get { return "Hedge_"; } }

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
            // Throws before any geometry is built if no tree types are assigned.
            if (parameters.treeParameters == null || parameters.treeParameters.Count == 0)
            {
                throw new Exception(this.gameObject.name + " is a tree area with no tree types assigned");
            }

            var compiledObjs = new List<GameObject>();

            #region Generate Mesh
            var mShapes = GetMShapes(AreaDataAggregator.active.ProcessSecondaryTrees, true, true);
            var cutOpenPaths = GetCutOpenPaths();
            if (parameters.generateUndermesh)
            {
                var builder = new MeshAreaConstructor();
                builder.SetBlendIterations(parameters.blendOffset, 1);
                builder.AddShapes(mShapes);

                var mshs = builder.Generate();
                
                var mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, mshs, parameters.areaMat);

                compiledObjs.AddRange(mog.Generate(MeshObjectGenerator.mogType.Renderer, true));
            }
            #endregion

            #region Generate Trees
            compiledObjs.Add(AreaUtils.ConstructTreePaths(prefix + "Trees", cutOpenPaths, parameters.treePathStep, parameters.treePathScatter, 
                parameters.treeParameters, TreeTRSPostProcess));
            #endregion

            #region Generate NavMesh
            // The navigation shape uses the uncut hedge shapes and is built whether or not the
            // undermesh is generated.
            compiledObjs.Add(NavShapes.Make(parameters.navType, mShapes).gameObject);
            #endregion

            return compiledObjs;
        }

        /// <summary>
        /// The open paths act as clip subjects, and the clip returns the pieces of them lying
        /// outside water, road and urban shapes. Trees are then placed only on those pieces.
        /// </summary>
        private List<MPath> GetCutOpenPaths()
        {
            var paths = GetOpenPaths();

            var shCut = new ShapeClip();
            shCut.AddPaths(paths, ClipperShapeBase.PathType.Subject);
            shCut.AddShapes(AreaDataAggregator.active.waterShapes, ClipperShapeBase.PathType.Clip);
            shCut.AddShapes(AreaDataAggregator.active.roadShapes, ClipperShapeBase.PathType.Clip);
            shCut.AddShapes(AreaDataAggregator.active.urbanShapesAsIs, ClipperShapeBase.PathType.Clip);
            shCut.Execute(ShapeClip.CutType.Diff);

            return shCut.results_OpenPaths;
        }

        protected DistributorPoint TreeTRSPostProcess(DistributorPoint dpt)
        {
            // Draws a new value from the treeScaleMod range for each tree and multiplies it into
            // that tree's extra scale.
            dpt.extraScale *= parameters.treeScaleMod.randomValue;
            return dpt;
        }
    }
}
