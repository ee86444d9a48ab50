/*
 * Builds a meadow: field decals over the area's shapes, plus trees and rocks scattered over the
 * same shapes when enabled.
 */
using meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping {
    public class MeadowArea : AreaBase {
        public MeadowAreaParameters parameters;
        public override string prefix { get { return "Meadow_"; } }

        protected override void Reset() {
            base.Reset();
            areaColor = Color.white;
        }

        public override List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();

            // Shapes are filtered by the aggregator's field processing first; when none remain,
            // the area yields no objects.
            List<MShape> shapes = GetMShapes(AreaDataAggregator.active.ProcessFields, false);

            if (shapes.Count == 0) return res;

            // One FieldData per shape, requested by count.
            List<FieldData> fieldDatas = FieldData.GetFieldDatas(shapes.Count);
            res.AddRange(DecalPass(parameters.decalMaterial, shapes, fieldDatas));

            if (parameters.genTrees)
                res.Add(AreaUtils.ConstructScatteredTrees(prefix + "Trees", parameters.treesPer100m, parameters.treeParameters, shapes,
                    dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
            if (parameters.genRocks)
                res.Add(AreaUtils.ConstructScatteredTrees(prefix + "Rocks", parameters.rocksPer100m, parameters.rocksParameters, shapes,
                    dpt => AreaUtils.RockTRSPostProcess(dpt, parameters.rockScaleMod)));

            return res;
        }

        protected virtual List<GameObject> DecalPass(Material decalMat, List<MShape> shapes, List<FieldData> fieldDatas) {
            FieldAreaConstructor fieldAreaConstructor = new FieldAreaConstructor();
            // Blend iterations use blendOffset with a count of 1, and the UVs are mapped over the
            // full bounds of the shapes.
            fieldAreaConstructor.SetBlendIterations(parameters.blendOffset, 1);
            fieldAreaConstructor.fieldDatas.AddRange(fieldDatas);
            fieldAreaConstructor.AddShapes(shapes);
            fieldAreaConstructor.uvCoordsByMaxBounds = true;
            List<Mesh> meshes = fieldAreaConstructor.Generate();

            MeshObjectGenerator mog = new MeshObjectGenerator(prefix + "Mesh" + decalMat.name, GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, decalMat);
            // Only renderer objects are generated, on the terrain layer, and the material name is
            // included in the object name so passes with different materials get distinct names.
            return mog.Generate(MeshObjectGenerator.mogType.Renderer, true);
        }
    }
}
