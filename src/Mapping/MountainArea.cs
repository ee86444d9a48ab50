/*
 * Generates a mountain: a mesh over the full area shapes instead of a slope ring, a drape over
 * that mesh, scattered trees, bushes and rocks, and a NoLand navigation shape. Its defaults are
 * height 50, slope 150 and blend 10, which makes the open-path width 170. It also turns on height
 * noise, taking the perlin settings from its parameters.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping {
    public class MountainArea : HeightAreaBase {
        public MountainAreaParameters parameters;
        public float height = 50f;
        public float slope = 150;
        public float blend = 10;
        public override string prefix { get { return "Mountain_"; } }
        public override float defaultHeight { get { return height; } }
        public override float defaultSlope { get { return slope; } }
        public override float slopeBlend { get { return blend; } }

        /* MonoBehaviour */
        protected override void Reset() {
            base.Reset();
            areaColor = Color.black;
        }

        public Markup.MapPaths.MapClosedPath AddSpecificHillShape(
            MShape mShape,
            float simplification = 5,
            Markup.MapPaths.eInterpolation interpolation = Markup.MapPaths.eInterpolation.None
        ) {
            var closedPath = this.AddClosedPath(mShape, simplification, interpolation);
            // Writes the area's current values onto the new path so that GetShapeRecords uses them
            // for this shape.
            HillShapeOverride.AddTo(closedPath.gameObject, this.height, this.slope, this.blend);
            return closedPath;
        }

        public override List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();

            List<MShape> shapes = GetMShapes();

            /* mesh pass */
            MeshAreaConstructor mac = new MeshAreaConstructor();
            // A fixed extra tessellation of 10, unlike the parameter-driven value that hills use.
            mac.SetExtraTesselation(10);
            mac.AddShapes(shapes);
            List<Mesh> meshes = mac.Generate();

            MeshObjectGenerator mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, parameters.slopeMat);
            List<GameObject> meshPass = mog.Generate(MeshObjectGenerator.mogType.Both, true);
            AddTerrainReaction(meshPass);
            res.AddRange(meshPass);

            /* drape pass */
            List<GameObject> drapePass = AreaUtils.GenerateDrape(prefix, meshes, parameters.drapeMat);
            res.AddRange(drapePass);

            /* tree/bush/rock pass */
            res.Add(AreaUtils.ConstructTrees(prefix + "Trees", GetMShapes(), parameters.treeDistribStep, parameters.treeDisturb01,
                parameters.treeParameters, dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
            res.Add(AreaUtils.ConstructTrees(prefix + "Bushes", GetMShapes(), parameters.bushDistribStep, parameters.bushDisturb01,
                parameters.bushParameters, dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.bushScaleMod)));
            res.Add(AreaUtils.ConstructRocks(prefix + "Rocks", GetMShapes(), parameters.rockDistribStep, parameters.rockDisturb01,
                parameters.rockParameters, dpt => AreaUtils.RockTRSPostProcess(dpt, parameters.rockScaleMod)));

            // Marks the area shapes with the NoLand navigation type.
            res.Add(NavShapes.Make(eNavType.NoLand, shapes).gameObject);
            return res;
        }

        /* HeightAreaBase */
        public override bool hasHeightNoise { get { return true; } }
        /// <summary>
        /// Supplies the noise values that hasHeightNoise turns on; both come straight from
        /// parameters.
        /// </summary>
        public override void GetHeightNoiseParams(out float perlinValue, out float perlinStep) {
            perlinStep = parameters.perlinStep;
            perlinValue = parameters.heightNoiseVal;
        }

        /* private */
        private void AddTerrainReaction(List<GameObject> gos) {
            foreach(var go in gos) {
                // Each mesh object gets a TerrainReactionController that shares the area's
                // reaction parameters.
                var quake = go.AddComponent<TerrainReactionController>();
                quake.parameters = parameters.terrReactionParams;
            }
        }
    }
}
