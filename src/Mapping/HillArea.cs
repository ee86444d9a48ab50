/*
 * Generates a hill: a sloped ring mesh around each hill outline, a drape over that mesh, and
 * optional rocks on the slope and trees on the top and around the foot. PreGen computes the slope
 * ring, meshes it with extra vertices where roads overlap it, and keeps it in slopeShapes.
 * Generate reuses that cached ring for the rocks, so PreGen has to run first. The defaults of
 * height 15, slope 75 and blend 10 feed the shape logic inherited from HeightAreaBase.
 */
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping {
    public class HillArea : HeightAreaBase {
        public float height = 15f;
        public float slope = 75;
        public float blend = 10;
        public bool showInnerHillGizmos = false;
        public HillAreaParameters parameters;
        public override string prefix { get { return "HillSlope_"; } }
        public override float defaultHeight { get { return height; } }
        public override float defaultSlope { get { return slope; } }
        public override float slopeBlend { get { return blend; } }

        private const float roadAlignStep = 4;
        private const float roadAlignYOffset = .05f;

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
            // Stores the area's current height, slope and blend on the new path, so
            // GetShapeRecords reads them from the override instead of from the area defaults.
            HillShapeOverride.AddTo(closedPath.gameObject, this.height, this.slope, this.blend);
            return closedPath;
        }

        /// <summary>
        /// Slope ring cached by PreGen and read by Generate.
        /// </summary>
        List<MShape> slopeShapes;
        public override List<GameObject> PreGen() {
            List<GameObject> res = new List<GameObject>();

            slopeShapes = GetSlope();

            /* mesh pass */
            MeshAreaConstructor mac = new MeshAreaConstructor();
            mac.SetExtraTesselation(1 * parameters.extraTessStep);
            // Grid points where roads overlap the slope are added so the mesh has vertices there.
            mac.AddCustomGeoPoints(GetRoadTessPoints(slopeShapes));
            mac.AddShapes(slopeShapes);
            List<Mesh> meshes = mac.Generate();

            // Mesh objects are built on the terrain layer.
            MeshObjectGenerator mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, parameters.slopeMat);
            List<GameObject> meshPass = mog.Generate(MeshObjectGenerator.mogType.Both, true);
            // Each mesh object gets a TerrainReactionController that uses the area's reaction
            // parameters.
            AddTerrainReaction(meshPass);
            res.AddRange(meshPass);

            /* drape pass */
            List<GameObject> drapePass = AreaUtils.GenerateDrape(prefix, meshes, parameters.drapeMat);
            res.AddRange(drapePass);

            return res;
        }

        public override List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();

            // Rocks depend on the ring cached by PreGen; when the ring has no shapes, no rocks are
            // scattered.
            if(parameters.genRocks && !slopeShapes.IsNullOrEmpty()) {
                res.Add(
                    AreaUtils.ConstructScatteredTrees(prefix + "Rocks", parameters.rocksPer100m,
                                                      parameters.rocksParameters,
                                                      slopeShapes,
                                                      dpt => AreaUtils.RockTRSPostProcess(dpt, parameters.rockScaleMod)));
            }

            if (parameters.addTopFlora) {
                // Top flora follows the inner shapes, which pass through the aggregator's
                // hill-tree processing before trees are placed along them.
                List<MShape> topShapes = GetInnerShapes();
                if (!topShapes.IsNullOrEmpty()) {
                    res.Add(AreaUtils.ConstructTreePaths(
                        prefix + "HillTopTrees",
                        AreaDataAggregator.active.ProcessHillTrees(topShapes, false),
                        parameters.treePathStep,
                        parameters.treePathScatter,
                        parameters.treeParameters,
                        dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
                }
            }
            if (parameters.addBottomFlora) {
                // Bottom flora follows the outer outline offset by bottomCounterOffset;
                // OffsetShapes negates this value before ShapeOffset sees it.
                List<MShape> bottomShapes = GetOuterShapes(parameters.bottomCounterOffset);
                if (!bottomShapes.IsNullOrEmpty()) {
                    res.Add(AreaUtils.ConstructTreePaths(
                        prefix + "HillBottomTrees",
                        AreaDataAggregator.active.ProcessHillTrees(bottomShapes, false),
                        parameters.bottomPathStep,
                        parameters.bottomPathScatter,
                        parameters.treeParameters,
                        dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.bottomScaleMod)));
                }
            }

            return res;
        }

        /* private */
        private List<Vector3> GetRoadTessPoints(List<MShape> slope) {
            // With no road shapes on the map there are no extra points and no clipping work.
            if (AreaDataAggregator.active.roadShapes.Count == 0) return new List<Vector3>();

            // Road shapes are offset by 5 units and then intersected with the slope ring; only the
            // overlap receives points.
            List<MShape> roadShapes = ClipperLibHelpers.Offset(AreaDataAggregator.active.roadShapes, 5f);
            ShapeClip sc = new ShapeClip();
            sc.AddShapes(slope, ClipperShapeBase.PathType.Subject);
            sc.AddShapes(roadShapes, ClipperShapeBase.PathType.Clip);
            sc.Execute(ShapeClip.CutType.Intersect);

            List<MShape> intersecShapes = sc.result_mShapes;
            if (intersecShapes.Count == 0) return new List<Vector3>();

            // Points lie on a regular grid 4 units apart in both directions inside the overlap.
            return Math3d.Queries.GetRegularPointsInShape(
                intersecShapes, 
                roadAlignStep,
                roadAlignStep);
        }

        private void AlignMeshes(List<Mesh> meshes) {
            foreach(Mesh m in meshes) {
                Vector3[] verts = m.vertices;
                for (int i = 0; i < verts.Length; i++) {
                    Vector3 vert = verts[i];
                    RaycastHit hit;
                    // Casts down against the roads layer only, over up to 250 units, and drops
                    // each vertex a little below the hit; vertices with no hit keep their height.
                    if(CustomRaycast.RaycastFromSky(vert, out hit, GLOBALS.LAYER_ROADS_BIT_MASK, 250f)) {
                        verts[i] = vert.CopySetY(hit.point.y - roadAlignYOffset);
                    }
                }
                m.vertices = verts;
                m.Optimize();
            }
        }

        private void AddTerrainReaction(List<GameObject> gos) {
            foreach (var go in gos) {
                var quake = go.AddComponent<TerrainReactionController>();
                quake.parameters = parameters.terrReactionParams;
            }
        }

        /* core */
        private void OnDrawGizmos() {
            // Drawn only when the flag is on, because GetInnerShapes reruns all the offsetting,
            // clipping and merging on each call.
            if (!showInnerHillGizmos) return;

            List<MShape> innerShapes = GetInnerShapes();
            foreach (MShape shape in innerShapes) {
                MPath p = shape.boundaryPath;
                Color c = Color.Lerp(Color.yellow, Color.red, .5f);
                // Each top outline is drawn twice: first half transparent at its own height, then
                // raised by the hill height in full color.
                Visualizer.basics(eVisType.Gizmo).Path(p, c._SwitchAlpha(.5f));
                for (int i = 0; i < p.Count; i++)
                    p.points[i] += Vector3.up * height;
                Visualizer.basics(eVisType.Gizmo).Path(p, c);
            }
        }
    }
}
