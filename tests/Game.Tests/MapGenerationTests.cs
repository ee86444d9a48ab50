using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Mapping;
using meldefen.Mapping.HeightLayout;
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Mapping.Markup.Stamp;
using meldefen.Mapping.OSM;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Math3d;
using meldefen.Regiments;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    /// <summary>
    /// The map-making step as its tools run it: the test places areas with its own shapes under a
    /// small map's markup, calls what the tools call, and reads what the game's code made.
    /// </summary>
    public class MapGenerationTests : LaunchHarness
    {
        public MapGenerationTests() : base(errorLogsCount: true) { }

        /// <summary>
        /// The markup of a map of the given size, as its scene holds it: MapInfo, the area data,
        /// the background area and the baked maps' holders; beside it the first scene's
        /// MapLoadingController, which the generated scene behaviours register with.
        /// </summary>
        static GameObject Markup(int size)
        {
            new GameObject("MapLoadingController").AddComponent<Regiments.SceneManagement.MapLoadingController>();
            var root = new GameObject("Markup");
            root.SetActive(false);
            var info = root.AddComponent<MapInfo>();
            foreach (var f in new[] { "_width", "_length", "_playWidth", "_playLength" })
                typeof(MapInfo).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, f.StartsWith("_play") ? size / 2 : size);
            root.AddComponent<AreaDataAggregator>();
            root.AddComponent<MapHeightArray>();
            root.AddComponent<LOSMap>().map = new byte[0];
            root.AddComponent<MobilityMap>();
            root.SetActive(true);
            var bkg = Area<BkgArea>("Bkg");
            bkg.parameters = ScriptableObject.CreateInstance<BkgAreaParameters>();
            return root;
        }

        static T Area<T>(string name, params List<Vector3>[] shapes) where T : AreaBase
        {
            var area = new GameObject(name).AddComponent<T>();
            foreach (var shape in shapes)
                area.AddClosedPath(new MShape(shape), 0);
            return area;
        }

        static float GroundAt(float x, float z) => MapHeightQueries.GetHeightAt(new Vector3(x, 0, z));

        /// <summary>
        /// The ground: the background area covers the map with meshes and colliders on layer 9,
        /// flat at 0; a hill raises its top to its height in the height bake, the background mesh,
        /// cut by the hill's slope, follows it there, its slope mesh joins the two, rocks lie on
        /// the slope and trees on the top, a road over the hill follows the ground up, across and
        /// down; a mountain rises to its height (less its noise) with
        /// its trees, bushes and rocks on it; a lake sinks its bed to its bottom height (less its
        /// noise) under a water surface at its offset; the farscape rings the map, meeting its
        /// ground at the edge and rising to its height map's height one map extent out.
        /// </summary>
        [Fact]
        public void GroundHillMountainAndLakeMakeGroundAtTheirHeights()
        {
            var markup = Markup(512);
            var hill = Area<HillArea>("Hill", Construct.MakeRectangle(Vector3.zero, 200, 200));
            hill.height = 15; hill.slope = 40; hill.blend = 5;
            hill.parameters = ScriptableObject.CreateInstance<HillAreaParameters>();
            hill.parameters.rocksParameters = Trees();
            hill.parameters.rocksPer100m = 5;
            hill.parameters.treeParameters = Trees();
            var lake = Area<WaterArea>("Lake", Construct.MakeRectangle(new Vector3(-170, 0, -170), 100, 100));
            lake.parameters = ScriptableObject.CreateInstance<WaterAreaParameters>();
            lake.parameters.treeParameters = Trees();
            var road = Road<RoadArea>("Road", new Vector3(-250, 0, 10), new Vector3(250, 0, 10));
            var mountain = Area<MountainArea>("Mountain", Construct.MakeRectangle(new Vector3(170, 0, 170), 120, 120));
            mountain.height = 30; mountain.slope = 40; mountain.blend = 5;
            mountain.parameters = ScriptableObject.CreateInstance<MountainAreaParameters>();
            mountain.parameters.treeParameters = mountain.parameters.bushParameters = Trees();
            mountain.parameters.bushDistribStep = 10;
            mountain.parameters.rockParameters = Trees().Select(t => (IDistributable)((LODPropParameters)t).lodLevels[0].chunkable).ToList();

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            var made = hill.PreGen();
            var flora = hill.Generate();
            made.AddRange(lake.Generate());
            var rocky = mountain.Generate();
            var roadMesh = road.PreGen().Single(g => g.name == "Road_").GetComponent<MeshFilter>().sharedMesh;
            var farscape = markup.AddComponent<SceneFarscape>();
            farscape.heightMap = new Texture2D(1, 1);
            farscape.heightMap.SetPixel(0, 0, new Color(0.2f, 0, 0));
            var far = farscape.Generate().GetComponentsInChildren<MeshFilter>().SelectMany(f => f.sharedMesh.vertices).ToList();
            made.AddRange(AreaDataAggregator.active.bkgArea.Generate());

            Assert.Equal(15f, MapHeightArray.active.GetHeight(Vector3.zero), 1);
            Assert.Equal(0f, MapHeightArray.active.GetHeight(new Vector3(200, 0, -200)));
            Assert.Contains(made, go => go.name == "Bkg_Mesh" && go.layer == 9 && go.GetComponent<MeshCollider>() != null);
            Assert.Contains(made, go => go.name == "HillSlope_Mesh" && go.GetComponent<MeshCollider>() != null);
            Assert.Equal(15f, GroundAt(10, -20), 1);
            Assert.Equal(0f, GroundAt(-200, 220), 1);
            Assert.InRange(GroundAt(0, 85), 1f, 14f);
            float top = 200 - 2 * (hill.slope + hill.blend) + hill.blend;
            var rocks = Placed(flora.Where(g => g != null && g.name.StartsWith("HillSlope_Rocks")));
            Assert.NotEmpty(rocks);
            Assert.All(rocks, r => Assert.True(Inside(r, Vector3.zero, 200) && !Inside(r, Vector3.zero, top - 1), "rock at " + r));
            var trees = Placed(flora.Where(g => g != null && g.name.StartsWith("HillSlope_HillTopTrees")));
            Assert.NotEmpty(trees);
            Assert.All(trees, t => Assert.True(Inside(t, Vector3.zero, top + 2 * hill.parameters.treePathScatter), "tree at " + t));

            Assert.All(roadMesh.vertices.Where(v => Mathf.Abs(v.x) < 50), v => Assert.Equal(15.05f, v.y, 1));
            Assert.All(roadMesh.vertices.Where(v => Mathf.Abs(v.x) > 110), v => Assert.Equal(0f, v.y, 2));
            Assert.Contains(roadMesh.vertices, v => v.y > 2 && v.y < 13);
            Assert.InRange(GroundAt(170, 170), mountain.height + mountain.parameters.heightNoiseVal - 0.5f, mountain.height + 0.5f);
            Assert.Contains(rocky, go => go != null && go.name == "Mountain_Mesh" && go.GetComponent<MeshCollider>() != null);
            Assert.NotEmpty(Placed(rocky));
            Assert.All(Placed(rocky), t => Assert.True(Inside(t, new Vector3(170, 0, 170), 120 + 2 * mountain.parameters.rockDisturb01 * mountain.parameters.rockDistribStep), "mountain prop at " + t));
            Assert.InRange(GroundAt(-170, -170), lake.parameters.bottomHeight + lake.parameters.heightNoiseVal - 0.5f, lake.parameters.bottomHeight + 0.5f);
            var surface = made.Single(go => go.name == "Water_Mesh");
            Assert.Equal(lake.parameters.waterYOffset, surface.transform.position.y);
            Assert.All(surface.GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.True(Inside(v, new Vector3(-170, 0, -170), 100.01f) && v.y == 0, "water at " + v));
            Assert.Contains(far, v => Mathf.Abs(v.x) > 512 * 1.5f && Mathf.Abs(v.y - 0.2f * farscape.maxHeight) < 0.01f);
            Assert.All(far.Where(v => Mathf.Abs(v.x) <= 257 && Mathf.Abs(v.z) <= 257), v => Assert.Equal(0f, v.y, 2));
            Assert.DoesNotContain(far, v => Mathf.Abs(v.x) < 255 && Mathf.Abs(v.z) < 255);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// The height bake is read from any height above the ground, as from the ground itself.
        /// </summary>
        [Fact]
        public void HeightIsReadAlikeFromAboveTheGround()
        {
            Markup(512);
            var hill = Area<HillArea>("Hill", Construct.MakeRectangle(Vector3.zero, 200, 200));
            hill.height = 15; hill.slope = 40; hill.blend = 5;

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();

            Assert.Equal(15f, MapHeightArray.active.GetHeight(new Vector3(0, 200, 0)), 1);
        }

        /// <summary>
        /// The LOS and mobility bakes over a map with a forest crossed by a road, a hill, a map
        /// block, a shrub, an orchard, an urban area, a hedge and a ford: each area's cells take
        /// the type, mobility and cover its generator assigns (the road winning over the forest),
        /// the hill top its height level, open ground none of these. The bakes cover the play area.
        /// </summary>
        [Fact]
        public void LosAndMobilityBakesGiveEachAreaItsCellValues()
        {
            var markup = Markup(512);
            var forest = Area<ForestArea>("Forest", Construct.MakeRectangle(new Vector3(-60, 0, -60), 80, 80));
            forest.parameters = ScriptableObject.CreateInstance<ForestAreaParameters>();
            var road = Road<RoadArea>("Road", new Vector3(-120, 0, 60), new Vector3(120, 0, 60));
            road.AddOpenPath(new MPath(new List<Vector3> { new Vector3(-60, 0, -120), new Vector3(-60, 0, 0) }), 0);
            var shrub = Area<ShrubArea>("Shrub", Construct.MakeRectangle(new Vector3(-100, 0, 100), 30, 30));
            shrub.parameters = ScriptableObject.CreateInstance<ShrubAreaParameters>();
            var orchard = Area<OrchardArea>("Orchard", Construct.MakeRectangle(new Vector3(-20, 0, 100), 30, 30));
            var urban = Area<UrbanArea>("Urban", Construct.MakeRectangle(new Vector3(60, 0, 100), 30, 30));
            var hedge = new GameObject("Hedge").AddComponent<HedgeArea>();
            hedge.parameters = ScriptableObject.CreateInstance<HedgeAreaParameters>();
            hedge.AddOpenPath(new MPath(new List<Vector3> { new Vector3(95, 0, 20), new Vector3(125, 0, 20) }), 0);
            var ford = Area<WaterArea>("Ford", Construct.MakeRectangle(new Vector3(-110, 0, 20), 30, 30));
            ford.parameters = ScriptableObject.CreateInstance<WaterAreaParameters>();
            ford.parameters.isLandPassable = true;
            var hill = Area<HillArea>("Hill", Construct.MakeRectangle(new Vector3(60, 0, -60), 100, 100));
            hill.height = 15; hill.slope = 20; hill.blend = 5;
            Blocks((new Vector3(60, 0, 25), 0));
            foreach (var debugger in new[] { typeof(LOSMapDebugger), typeof(MobilityMapDebugger) })
            {
                var go = new GameObject(debugger.Name, typeof(MeshFilter), typeof(MeshRenderer), debugger);
                debugger.GetField("mf").SetValue(go.GetComponent(debugger), go.GetComponent<MeshFilter>());
                debugger.GetField("mr").SetValue(go.GetComponent(debugger), go.GetComponent<MeshRenderer>());
            }
            var los = markup.GetComponent<LOSMap>();
            var mobility = markup.GetComponent<MobilityMap>();

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            los.Recache();
            mobility.Recache();

            LOSCell Los(float x, float z) { var c = new LOSCell(); c.ApplyByte(los.GetByte(new Vector3(x, 0, z))); return c; }
            Assert.Equal((1, 0), (Los(-80, -60).cellType, Los(-80, -60).heightLevel));
            Assert.Equal((0, 0), (Los(-60, -60).cellType, Los(-60, -60).heightLevel));
            Assert.Equal(new[] { 2, 2, 4, 3, 0 }, new[] { Los(-100, 100), Los(-20, 100), Los(60, 100), Los(110, 20), Los(-110, 20) }.Select(c => c.cellType));
            Assert.Equal((0, 3), (Los(60, -60).cellType, Los(60, -60).heightLevel));
            Assert.Equal((0, 0), (Los(0, 60).cellType, Los(0, 60).heightLevel));
            Assert.Equal((0, 0), (Los(60, 60).cellType, Los(60, 60).heightLevel));
            Assert.Equal((4, 0), (Los(60, 25).cellType, Los(60, 25).heightLevel));

            (eMobility, eCover) Mob(float x, float z) { mobility.GetData(new Vector3(x, 0, z), out var m, out var c); return (m, c); }
            Assert.Equal((eMobility.Difficult, eCover.Forest), Mob(-80, -60));
            Assert.Equal((eMobility.RoadOverride, eCover.None), Mob(-60, -60));
            Assert.Equal((eMobility.Difficult, eCover.Forest), Mob(-100, 100));
            Assert.Equal((eMobility.Normal, eCover.Forest), Mob(-20, 100));
            Assert.Equal((eMobility.Difficult, eCover.Urban), Mob(60, 100));
            Assert.Equal((hedge.parameters.mobility, hedge.parameters.cover), Mob(110, 20));
            Assert.Equal((eMobility.Difficult, eCover.Negative), Mob(-110, 20));
            Assert.Equal((eMobility.RoadOverride, eCover.None), Mob(0, 60));
            Assert.Equal((eMobility.Normal, eCover.None), Mob(-60, 20));
            Assert.Equal((eMobility.Difficult, eCover.Urban), Mob(60, 25));
            Assert.NotEmpty(LOSMapDebugger.active.mf.sharedMesh.vertices);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// A tree kind: one level whose placeholder mesh stands 2 by 10 by 2, with no materials.
        /// Made in code, the asset wakes before its mesh is set (a loaded one has it), so what that
        /// logs is dropped.
        /// </summary>
        List<IDistributable> Trees()
        {
            int logged = errors.Count;
            var tree = ScriptableObject.CreateInstance<AmpTreeParameters>();
            tree.ampMesh = new Mesh { vertices = new[] { new Vector3(-1, 0, -1), new Vector3(1, 10, 1) } };
            typeof(AmpTreeParameters).GetField("_materials", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tree, new List<Material>());
            var lod = ScriptableObject.CreateInstance<LODPropParameters>();
            lod.lodLevels = new List<MapPropLODLevel> { new MapPropLODLevel(tree, 500) };
            errors.RemoveRange(logged, errors.Count - logged);
            return new List<IDistributable> { lod };
        }

        /// <summary>The positions that the prop arrays under the given objects hold.</summary>
        static List<Vector3> Placed(IEnumerable<GameObject> made) => made.Where(g => g != null)
            .SelectMany(g => g.GetComponentsInChildren<Component>().Where(c => c is MapPropLODArray || c is MapPropArray))
            .SelectMany(a => (Matrix4x4[])a.GetType().GetField("allProps", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a))
            .Select(m => (Vector3)m.GetColumn(3)).ToList();

        /// <summary>
        /// Map blocks placed at the given points and turns: the block's prefab holds its 20 m
        /// bounds, a prop 5 m off its centre each way and a LOS area over its bounds.
        /// </summary>
        MapBlockArea Blocks(params (Vector3 at, float turn)[] blocks)
        {
            var prefab = EngineLoop.CreatePrefab("Block", typeof(MapBlockBounds));
            prefab.GetComponent<MapBlockBounds>().size = new Vector3(20, 10, 20);
            var prop = new GameObject("Prop");
            prop.transform.SetParent(prefab.transform, false);
            prop.transform.localPosition = new Vector3(5, 0, 5);
            prop.AddComponent<PreplacedLODProp>().parameters = (LODPropParameters)Trees()[0];
            var los = new GameObject("LOS");
            los.transform.SetParent(prefab.transform, false);
            los.AddComponent<PreplacedLOSArea>().size = new Vector3(20, 10, 20);
            var kind = ScriptableObject.CreateInstance<MapBlockParameters>();
            kind.blockPrefab = prefab;
            var area = new GameObject("Blocks").AddComponent<MapBlockArea>();
            foreach (var (at, turn) in blocks)
                kind.MakeBlock(at, Quaternion.Euler(0, turn, 0)).transform.SetParent(area.transform);
            return area;
        }

        static bool Inside(Vector3 p, Vector3 center, float size) => Mathf.Abs(p.x - center.x) <= size / 2 && Mathf.Abs(p.z - center.z) <= size / 2;

        /// <summary>
        /// Forest, shrub and orchard areas place their trees inside their shapes and none outside
        /// (an orchard's rows may scatter by its own scatter); a hedge places its trees along its
        /// path; a forest across the map's edge keeps its trees out of the play area, plants the
        /// ring beyond it and lays its far layers outside the map.
        /// </summary>
        [Fact]
        public void TreeAreasPlaceTheirTreesInsideTheirShapes()
        {
            var markup = Markup(512);
            var forest = Area<ForestArea>("Forest", Construct.MakeRectangle(new Vector3(-100, 0, -100), 80, 80));
            forest.parameters = ScriptableObject.CreateInstance<ForestAreaParameters>();
            forest.parameters.treeParameters = Trees();
            var shrub = Area<ShrubArea>("Shrub", Construct.MakeRectangle(new Vector3(100, 0, -100), 60, 60));
            shrub.parameters = ScriptableObject.CreateInstance<ShrubAreaParameters>();
            shrub.parameters.treeParameters = Trees();
            var orchard = Area<OrchardArea>("Orchard", Construct.MakeRectangle(new Vector3(100, 0, 100), 60, 60));
            orchard.parameters = ScriptableObject.CreateInstance<OrchardAreaParameters>();
            orchard.parameters.treeParameters = Trees();
            var hedge = new GameObject("Hedge").AddComponent<HedgeArea>();
            hedge.parameters = ScriptableObject.CreateInstance<HedgeAreaParameters>();
            hedge.parameters.treeParameters = Trees();
            hedge.AddOpenPath(new MPath(new List<Vector3> { new Vector3(-150, 0, 100), new Vector3(-50, 0, 100) }), 0);
            var edge = Area<ForestArea>("EdgeForest", Construct.MakeRectangle(new Vector3(230, 0, 0), 100, 100));
            edge.parameters = forest.parameters;
            markup.AddComponent<SceneFarscape>().heightMap = new Texture2D(1, 1);

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();

            foreach (var (area, center, size) in new (AreaBase, Vector3, float)[] {
                (forest, new Vector3(-100, 0, -100), 80), (shrub, new Vector3(100, 0, -100), 60), (orchard, new Vector3(100, 0, 100), 60 + 2 * orchard.parameters.scatter) })
            {
                var trees = Placed(area.Generate());
                Assert.True(trees.Count > size * size / 400, area.name + " placed " + trees.Count);
                Assert.All(trees, t => Assert.True(Inside(t, center, size), area.name + " tree at " + t));
            }
            var hedgeTrees = Placed(hedge.Generate());
            Assert.True(hedgeTrees.Count >= 100 / 16, "hedge placed " + hedgeTrees.Count);
            Assert.All(hedgeTrees, t => Assert.True(Mathf.Abs(t.z - 100) <= 4 && t.x >= -152 && t.x <= -48, "hedge tree at " + t));
            var edgeMade = edge.Generate();
            Assert.Empty(Placed(edgeMade.Where(g => g != null && g.name.StartsWith("Forest_Trees"))));
            var midTrees = Placed(edgeMade.Where(g => g != null && g.name.StartsWith("Forest_MidTrees")));
            Assert.NotEmpty(midTrees);
            Assert.All(midTrees, t => Assert.True(t.x >= 180 && t.x <= 256 && Mathf.Abs(t.z) <= 50, "mid tree at " + t));
            var farLayers = edgeMade.Where(g => g != null && g.name == "Forest_FarMesh").Select(g => g.GetComponent<MeshFilter>().sharedMesh).ToList();
            Assert.NotEmpty(farLayers);
            Assert.All(farLayers.SelectMany(m => m.vertices), v => Assert.True(v.x >= 255.99f && v.x <= 280.01f, "far forest at " + v));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// A field large enough to be subdivided is parcelled: each parcel's mesh carries its own
        /// field data in its vertex colours, the parcels stay inside the field, dividers run
        /// between them, and its trees and divider bushes (by their scatter) stand inside it; a
        /// haystack field stacks its haystacks in rows inside it, a meadow and a forest clearing
        /// lay their decals and scatter their trees, rocks and clutter inside their own.
        /// </summary>
        [Fact]
        public void FieldsAreParcelledAndFilledInsideTheirShapes()
        {
            Markup(2048);
            var field = Area<FieldArea>("Field", Construct.MakeRectangle(Vector3.zero, 1000, 600));
            field.parameters = ScriptableObject.CreateInstance<FieldAreaParameters>();
            field.parameters.fieldMat = field.parameters.drapeMat = new Material((Shader)null);
            field.parameters.dividerMat = field.parameters.dividerDrapeMat = new Material((Shader)null);
            field.parameters.treeParameters = Trees();
            field.parameters.bushParameters = Trees();
            var haystacks = Area<HaystackFieldArea>("Haystacks", Construct.MakeRectangle(new Vector3(0, 0, 600), 400, 300));
            haystacks.parameters = ScriptableObject.CreateInstance<HaystackFieldAreaParameters>();
            haystacks.parameters.fieldMat = haystacks.parameters.drapeMat = field.parameters.fieldMat;
            haystacks.parameters.dividerMat = haystacks.parameters.dividerDrapeMat = field.parameters.dividerMat;
            haystacks.parameters.haystackParameters = Trees().Select(t => (IDistributable)((LODPropParameters)t).lodLevels[0].chunkable).ToList();
            var meadow = Area<MeadowArea>("Meadow", Construct.MakeRectangle(new Vector3(0, 0, -600), 600, 300));
            meadow.parameters = ScriptableObject.CreateInstance<MeadowAreaParameters>();
            meadow.parameters.decalMaterial = field.parameters.fieldMat;
            meadow.parameters.treeParameters = meadow.parameters.rocksParameters = Trees();
            var clearing = Area<ForestClearingArea>("Clearing", Construct.MakeRectangle(new Vector3(700, 0, 0), 300, 300));
            clearing.parameters = ScriptableObject.CreateInstance<ForestClearingAreaParameters>();
            clearing.parameters.decalMaterials = new List<Material> { field.parameters.fieldMat };
            clearing.parameters.drapeMat = field.parameters.fieldMat;
            clearing.parameters.treeParameters = Trees();
            clearing.parameters.clutterParameters = haystacks.parameters.haystackParameters;

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            var made = field.Generate();
            var stacks = Placed(haystacks.Generate());
            var meadowMade = meadow.Generate();
            var clearingMade = clearing.Generate();

            var fieldMesh = made.Single(g => g != null && g.name.StartsWith("Field_Mesh")).GetComponent<MeshFilter>().sharedMesh;
            var parcels = fieldMesh.colors.Select(c => (c.r, c.g, c.b)).Distinct().Count();
            Assert.InRange(parcels, 4, 16);
            Assert.All(fieldMesh.vertices, v => Assert.True(Inside(v, Vector3.zero, 1000.01f) && Mathf.Abs(v.z) <= 300.01f, "field vertex at " + v));
            Assert.Contains(made, g => g != null && g.name.StartsWith("Field_DividerMesh") && g.GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);
            float scatter = field.parameters.bushPathScatter;
            Assert.All(Placed(made), t => Assert.True(Mathf.Abs(t.x) <= 500 + scatter && Mathf.Abs(t.z) <= 300 + scatter, "field tree at " + t));
            float disturb = Mathf.Min(haystacks.parameters.distBetweenRows, haystacks.parameters.distBetweenStacks) / 5;
            Assert.True(stacks.Count >= 400 * 300 / (2 * 50 * 25), "haystacks " + stacks.Count);
            Assert.All(stacks, h => Assert.True(Mathf.Abs(h.x) <= 200 + disturb && Mathf.Abs(h.z - 600) <= 150 + disturb, "haystack at " + h));
            Assert.Contains(meadowMade, g => g.name.StartsWith("Meadow_Mesh") && g.GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);
            Assert.All(Placed(meadowMade), t => Assert.True(Mathf.Abs(t.x) <= 300 && Mathf.Abs(t.z + 600) <= 150, "meadow tree at " + t));
            Assert.Contains(clearingMade, g => g != null && g.layer == 9 && g.name.StartsWith("Clearing_Mesh"));
            float clutter = clearing.parameters.clutterStep * clearing.parameters.clutterDisturb01;
            Assert.True(Placed(clearingMade).Count >= 300 * 300 / (50 * 50) / 2, "clearing props " + Placed(clearingMade).Count);
            Assert.All(Placed(clearingMade), t => Assert.True(Inside(t, new Vector3(700, 0, 0), 300 + 2 * clutter), "clearing prop at " + t));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// A field's dividers are laid one drawn row step after another: the gap between each pair
        /// of neighbouring dividers is within the field's subdivision range.
        /// </summary>
        [Fact]
        public void AFieldsDividersAreOneDrawnStepApart()
        {
            var subdivX = ScriptableObject.CreateInstance<FieldAreaParameters>().subdivX;
            FieldAreaUtils.SubdivideStep(new MShape(Construct.MakeRectangle(Vector3.zero, 6000, 6000)), Quaternion.identity,
                subdivX, FloatRange.from(10), 1000, out _, out _, out var dividerStrips);

            var rows = dividerStrips.Select(s => (float)Math.Round(s.First.z, 2)).Distinct().OrderBy(z => z).ToList();
            Assert.True(rows.Count >= 6000 / subdivX.ceil, "dividers " + rows.Count);
            Assert.All(rows.Skip(1).Zip(rows, (z, below) => z - below),
                gap => Assert.InRange(gap, subdivX.floor - 0.02f, subdivX.ceil + 0.02f));
        }

        static T Road<T>(string name, params Vector3[] path) where T : RoadArea
        {
            var road = new GameObject(name).AddComponent<T>();
            road.parameters = ScriptableObject.CreateInstance<RoadAreaParameters>();
            road.parameters.roadParameters = ScriptableObject.CreateInstance<RoadParameters>();
            road.parameters.roadParameters.material = new Material((Shader)null);
            road.AddOpenPath(new MPath(path.ToList()), 0);
            return road;
        }

        /// <summary>
        /// Crossing roads are meshed along their paths, as wide as their settings, the markings
        /// kept clear of each crossing and ends by the exclusion distance; a highway
        /// lays its two lanes either side of its path, a lane width and the gap apart; a powerline
        /// stands a pylon on each of its points with a wire sagging between them.
        /// </summary>
        [Fact]
        public void RoadsHighwaysAndPowerlinesFollowTheirPaths()
        {
            Markup(512);
            var across = Road<RoadArea>("Across", new Vector3(-200, 0, 0), new Vector3(200, 0, 0));
            var along = Road<RoadArea>("Along", new Vector3(0, 0, -200), new Vector3(0, 0, 200));
            Road<RoadArea>("Side", new Vector3(-100, 0, -200), new Vector3(-100, 0, 200));
            across.parameters.roadParameters.markingsMat = new Material((Shader)null);
            var highway = Road<HighwayArea>("Highway", new Vector3(-200, 0, 150), new Vector3(200, 0, 150));
            var powerline = new GameObject("Powerline").AddComponent<PowerlineArea>();
            powerline.AddOpenPath(new MPath(new List<Vector3> { new Vector3(-200, 0, -150), new Vector3(0, 0, -150), new Vector3(200, 0, -150) }), 0);
            powerline.parameters = ScriptableObject.CreateInstance<PowerlineAreaParameters>();
            powerline.parameters.propParams = (LODPropParameters)Trees()[0];
            powerline.parameters.wireRig = EngineLoop.CreatePrefab("Rig");
            var hook = new GameObject("Hook");
            hook.transform.SetParent(powerline.parameters.wireRig.transform, false);
            hook.transform.localPosition = Vector3.up * 10;
            hook.AddComponent<PowerlineWirePoint>();

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            var width = across.parameters.roadParameters.mainWidth;
            foreach (var (road, axis) in new[] { (across, 0), (along, 2) })
            {
                var made = road.PreGen();
                made.AddRange(road.Generate());
                var mesh = made.Single(g => g.name == "Road_").GetComponent<MeshFilter>().sharedMesh;
                Assert.Equal(200f, mesh.bounds.extents[axis], 1);
                Assert.All(mesh.vertices, v => Assert.True(Mathf.Abs(v[2 - axis]) <= width + 0.01f, road.name + " vertex at " + v));
                if (road == across)
                {
                    var markings = made.Single(g => g.name == "Road_Markings").GetComponent<MeshFilter>().sharedMesh.vertices;
                    float clear = road.parameters.roadParameters.markingExclusionDist;
                    Assert.Contains(markings, v => v.x > 100);
                    Assert.Contains(markings, v => v.x < -100);
                    Assert.DoesNotContain(markings, v => Mathf.Abs(v.x) < clear - 0.01f || Mathf.Abs(v.x) > 200 - clear + 0.01f);
                    Assert.DoesNotContain(markings, v => Mathf.Abs(v.x + 100) < clear - 0.01f);
                }
            }
            var lanes = highway.Generate().Single(g => g.layer == 11).GetComponent<MeshFilter>().sharedMesh;
            float laneOffset = HighwayArea.twinPathOffset + highway.parameters.roadParameters.totalWidth;
            Assert.All(lanes.vertices, v => Assert.True(Mathf.Abs(Mathf.Abs(v.z - 150) - laneOffset) <= width + 0.01f, "highway vertex at " + v));
            Assert.Contains(lanes.vertices, v => v.z > 150 + laneOffset - 1);
            Assert.Contains(lanes.vertices, v => v.z < 150 - laneOffset + 1);

            var lines = powerline.Generate();
            var pylons = Placed(lines).OrderBy(p => p.x).ToList();
            Assert.Equal(new[] { -200f, 0f, 200f }, pylons.Select(p => p.x));
            Assert.All(pylons, p => Assert.Equal(-150f, p.z));
            var wire = lines.SelectMany(g => g.GetComponentsInChildren<LineRenderer>()).Single();
            var span = new Vector3[wire.positionCount];
            wire.GetPositions(span);
            Assert.Equal(10f, span.First().y, 2);
            Assert.Equal(10f - powerline.parameters.wireSag, span.Where(p => Mathf.Abs(p.x - 100) < 1).Min(p => p.y), 1);
            Assert.Equal(200f, span.Last().x, 1);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// An urban area lines the road through it with buildings, in rows either side, off the
        /// road and inside the area, and places its trees among them; map blocks place their
        /// prefab's props where each block stands, turned with it.
        /// </summary>
        [Fact]
        public void UrbanAreaLinesItsRoadWithBuildings()
        {
            Markup(512);
            var urban = Area<UrbanArea>("Urban", Construct.MakeRectangle(Vector3.zero, 200, 200));
            urban.parameters = ScriptableObject.CreateInstance<UrbanAreaParameters>();
            urban.parameters.buildings = Trees();
            urban.parameters.treeParameters = Trees();
            urban.parameters.debris = Trees()[0];
            urban.parameters.urbanDecalMats = new List<Material> { new Material((Shader)null) };
            var road = Road<RoadArea>("Street", new Vector3(-250, 0, 0), new Vector3(250, 0, 0));
            var blocks = Blocks((new Vector3(180, 0, 180), 0), (new Vector3(-180, 0, 180), 90));

            AreaDataAggregator.active.UpdateData();
            MapHeightArray.active.UpdateMHDs();
            var made = urban.Generate();
            var blockProps = Placed(blocks.Generate()).OrderBy(p => p.x).ToList();

            var buildings = Placed(made.Where(g => g != null && g.name.StartsWith("Urban_Buildings")));
            float roadEdge = road.totalWidth;
            Assert.True(buildings.Count >= 2 * 200 / 45, "buildings " + buildings.Count);
            Assert.All(buildings, b => Assert.True(Inside(b, Vector3.zero, 200) && Mathf.Abs(b.z) > roadEdge, "building at " + b));
            Assert.Contains(buildings, b => b.z > 0);
            Assert.Contains(buildings, b => b.z < 0);
            Assert.NotEmpty(Placed(made.Where(g => g != null && g.name.StartsWith("Urban_Trees"))));
            Assert.Single(made, g => g != null && g.name.StartsWith("Urban_Trees"));
            Assert.Equal(2, blockProps.Count);
            Assert.True((blockProps[0] - new Vector3(-175, 0, 175)).magnitude < 0.01f, "turned block's prop at " + blockProps[0]);
            Assert.True((blockProps[1] - new Vector3(185, 0, 185)).magnitude < 0.01f, "block's prop at " + blockProps[1]);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// An OSM file's ways and relations convert, through the map-making tool's parse, into the
        /// areas' shapes and road paths, its bounds stretched over the map.
        /// </summary>
        [Fact]
        public void OsmFileConvertsIntoTheAreasShapesAndRoads()
        {
            var markup = Markup(1000);
            markup.AddComponent<OSMConverter>();
            var parser = markup.AddComponent<OSMParser>();
            // The file spans 0.01 degrees each way: a thousandth of a degree is 100 m on the map.
            string Node(int id, int lon, int lat) => $"<node id='{id}' lat='0.00{lat}' lon='0.00{lon}'/>";
            string Way(int id, string k, string v, params int[] nds) => $"<way id='{id}'>{string.Concat(nds.Select(n => $"<nd ref='{n}'/>"))}<tag k='{k}' v='{v}'/></way>";
            parser.osmFile = new TextAsset("<osm><bounds minlat='0' minlon='0' maxlat='0.01' maxlon='0.01'/>"
                + Node(1, 2, 2) + Node(2, 4, 2) + Node(3, 4, 4) + Node(4, 2, 4)
                + Node(5, 1, 5) + Node(6, 9, 5)
                + Node(7, 6, 6) + Node(8, 9, 6) + Node(9, 9, 9) + Node(10, 6, 9)
                + Node(11, 7, 7) + Node(12, 8, 7) + Node(13, 8, 8) + Node(14, 7, 8)
                + Node(15, 6, 1) + Node(16, 8, 1) + Node(17, 8, 3) + Node(18, 6, 3)
                + Way(100, "landuse", "forest", 1, 2, 3, 4, 1) + Way(101, "highway", "primary", 5, 6)
                + Way(102, "area", "yes", 7, 8, 9, 10, 7) + Way(103, "area", "yes", 11, 12, 13, 14, 11)
                + Way(104, "landuse", "residential", 15, 16, 17, 18, 15)
                + "<relation id='200'><member type='way' ref='102' role='outer'/><member type='way' ref='103' role='inner'/>"
                + "<tag k='type' v='multipolygon'/><tag k='natural' v='wood'/></relation></osm>");
            parser.highwayArea = Area<HighwayArea>("Highways");
            parser.roadArea = Area<RoadArea>("Roads");
            parser.roadArea.parameters = ScriptableObject.CreateInstance<RoadAreaParameters>();
            parser.roadArea.parameters.roadParameters = ScriptableObject.CreateInstance<RoadParameters>();
            parser.fieldArea = Area<FieldArea>("Fields");
            parser.orchardArea = Area<OrchardArea>("Orchards");
            parser.urbanArea_Res = Area<UrbanArea>("Residential");
            parser.urbanArea_Ind = Area<UrbanArea>("Industrial");
            parser.farmArea = Area<UrbanArea>("Farms");
            parser.waterArea = Area<WaterArea>("Water");
            parser.treeArea = Area<ForestArea>("Forests");

            parser.ParseOSM();

            Bounds Box(MPath p) => new Bounds(p.bounds.center, new Vector3(p.bounds.size.x, 0, p.bounds.size.z));
            void Near(Bounds expected, Bounds actual) { Assert.Equal(expected.min.x, actual.min.x, 0); Assert.Equal(expected.min.z, actual.min.z, 0); Assert.Equal(expected.max.x, actual.max.x, 0); Assert.Equal(expected.max.z, actual.max.z, 0); }
            List<MShape> Shapes(AreaBase area) => area.GetMapPaths<MapClosedPath>().Select(area.ClosedPathToMShape).ToList();
            var forests = Shapes(parser.treeArea).OrderBy(f => f.bounds.center.x).ToList();
            Assert.Equal(2, forests.Count);
            Near(new Bounds(new Vector3(-200, 0, -200), new Vector3(200, 0, 200)), Box(forests[0].boundaryPath));
            Near(new Bounds(new Vector3(250, 0, 250), new Vector3(300, 0, 300)), Box(forests[1].boundaryPath));
            Near(new Bounds(new Vector3(250, 0, 250), new Vector3(100, 0, 100)), Box(forests[1].holes.Single()));
            var road = parser.roadArea.GetOpenPaths().Single();
            Assert.Equal(new Vector3(-400, 0, 0).x, road.points.First().x, 0);
            Assert.Equal(400f, road.points.Last().x, 0);
            Assert.All(road.points, p => Assert.Equal(0f, p.z, 0));
            Near(new Bounds(new Vector3(200, 0, -300), new Vector3(200, 0, 200)), Box(Shapes(parser.urbanArea_Res).Single().boundaryPath));
            Assert.Empty(Shapes(parser.fieldArea));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        /// <summary>
        /// A stamp parceler splits its stamp's shape into parcels no smaller than its limit, with
        /// the split lines between them, and writes them under its target area, inside the stamp.
        /// </summary>
        [Fact]
        public void StampParcelerSplitsItsStampIntoTheTargetsParcels()
        {
            Markup(1024);
            var field = Area<FieldArea>("Field");
            var stamp = new GameObject("Stamp");
            stamp.AddComponent<MapPathStamp>();
            var outline = stamp.AddComponent<MapClosedPath>();
            outline.interpolation = eInterpolation.None;
            outline.SetControlPoints(new MShape(Construct.MakeRectangle(Vector3.zero, 400, 300)).boundary);
            var parceler = stamp.AddComponent<StampParceler>();
            parceler.prevGen = new List<GameObject>();
            parceler.prevGenFolders = new List<GameObject>();
            parceler.targetArea = field;

            parceler.Generate();

            var parcels = field.GetMapPaths<MapClosedPath>().Select(p => p.GetActualPath()).ToList();
            var lines = field.GetMapPaths<MapOpenPath>();
            Assert.InRange(parcels.Count, 2, 400 * 300 / parceler.minArea);
            Assert.NotEmpty(lines);
            Assert.All(parcels, p => Assert.True(Queries.GetSurfaceArea(p.points) >= parceler.minArea / 2, "parcel of " + Queries.GetSurfaceArea(p.points)));
            Assert.All(parcels.SelectMany(p => p.points), v => Assert.True(Mathf.Abs(v.x) <= 200.01f && Mathf.Abs(v.z) <= 150.01f, "parcel corner at " + v));
            Assert.InRange(parcels.Sum(p => Queries.GetSurfaceArea(p.points)), 400 * 300 * 0.7f, 400 * 300);
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }
    }
}
