/*
 * Turns map block placements into scene objects. Each GenerateChunks overload takes placements
 * from a different source: distributor results, parallel matrix and parameter lists, or MapBlock
 * instances. Each overload feeds one MapBlockChunkData, runs its PostProcess and passes it to
 * Chunkify. Chunkify creates a root GameObject for each kind and builds prop arrays, nav shapes,
 * decal meshes, walls and lights beneath them. It returns those roots plus each nav shape object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapBlockChunker
    {
        public List<GameObject> GenerateChunks(List<DistributorResult> distributionProposal)
        {
            var chunkData = new MapBlockChunkData();

            foreach (var result in distributionProposal)
            {
                AddData(result, ref chunkData);
            }

            chunkData.PostProcess();

            return Chunkify(chunkData);
        }

        public List<GameObject> GenerateChunks(List<Matrix4x4> trses, List<MapBlockParameters> blockParams)
        {
            // The two lists are paired by index, so unequal counts throw before any data is added.
            if (trses.Count != blockParams.Count)
                throw new UnityException("MapBlockChunker Exception: TRS and BlockParams lists size mismatch");

            var chunkData = new MapBlockChunkData();

            for (int i = 0; i < trses.Count; i++)
            {
                AddData(trses[i], blockParams[i], ref chunkData);
            }

            chunkData.PostProcess();

            return Chunkify(chunkData);
        }


        public List<GameObject> GenerateChunks(List<MapBlock> blocks)
        {
            var chunkData = new MapBlockChunkData();

            foreach (var block in blocks)
            {
                // localToWorldMatrix puts the block's contents where the block sits in the scene.
                AddData(block.transform.localToWorldMatrix, block.blockParams, ref chunkData);
            }

            // PostProcess moves lights from PreplacedLight and PreplacedVariableLight into the
            // lights list; every overload runs it before chunking.
            chunkData.PostProcess();

            return Chunkify(chunkData);
        }

        // ----------------------------------------------------------
        // DATA CHUNKIFICATION AND DATA OBJECTS CONSTRUCTION PROCESS
        // ----------------------------------------------------------
        protected virtual List<GameObject> Chunkify(MapBlockChunkData bcData)
        {
            List<GameObject> results = new List<GameObject>();

            // PROPS
            var props = new GameObject("Props");
            results.Add(props);

            foreach (var propRecord in bcData.props.list)
            {
                // Each prop payload gets its own child object, holding one MapPropArray for all
                // its placements.
                var propGO = new GameObject($"{propRecord.placeable.name}_PropArray");

                propGO.transform.SetParent(props.transform);

                var propArray = propGO.AddComponent<MapPropArray>();
                var propParams = propRecord.placeable;
                propArray.SetAssets(propParams.renderDatas,
                    propParams.castShadow,
                    propParams.layer,
                    propRecord.elements,
                    propParams.maxRenderDist,
                    propParams.doFrustrumCulling,
                    propParams.camMarker);

                // One reaction object is built for each placement and parented under that
                // payload's array object.
                if (propParams.propReactionParams != null)
                {
                    foreach (var trs in propRecord.elements)
                    {
                        var propReact = PropReactionCore.MakePropReactGO(propParams, trs);
                        propReact.transform.SetParent(propGO.transform);
                    }
                }
            }

            // LOD PROPS
            var LODProps = new GameObject("LODProps");
            results.Add(LODProps);

            foreach (var propRecord in bcData.lodProps.list)
            {
                // Unlike plain props, every LOD payload adds one more MapPropLODArray component to
                // the single LODProps object.
                var propArray = LODProps.AddComponent<MapPropLODArray>();
                var propParams = propRecord.placeable;
                propArray.SetMatrices(propParams, propRecord.elements);

                // Reactions for LOD props come from level 0 only, so lodLevels needs at least one
                // entry. These reaction objects are parented under Props, not LODProps.
                var locLOD0Prop = propParams.lodLevels[0].chunkable;

                if (locLOD0Prop.propReactionParams != null)
                {
                    foreach (var trs in propRecord.elements)
                    {
                        var propReact = PropReactionCore.MakePropReactGO(locLOD0Prop, trs);
                        propReact.transform.SetParent(props.transform);
                    }
                }
            }
            // NAV SHAPES

            var navShapesGO = new GameObject("NavShapes");
            results.Add(navShapesGO);

            foreach (var record in bcData.navAreas.list)
            {
                var paths = record.elements;

                var shapes = new List<MShape>();
                // Each aligned path becomes a shape, and all shapes of one nav payload go into a
                // single NavShapes.Make call.
                paths.ForEach(e => shapes.Add(new MShape(e)));

                var navType = record.placeable.navType;
                var navShapes = NavShapes.Make(navType, shapes);
                navShapes.transform.SetParent(navShapesGO.transform);
                // Each nav shape object is both parented under NavShapes and returned in the
                // results list itself.
                results.Add(navShapes.gameObject);
            }

            // DECALS
            var decalsGO = new GameObject("Decals");
            results.Add(decalsGO);

            foreach (var record in bcData.decals.list)
            {
                var parameters = record.placeable.parameters;
                // One mesh constructor per decal payload merges all of that payload's paths, with
                // blendOffset setting the blend iterations.
                var meshAreaConstructor = new MeshAreaConstructor();
                meshAreaConstructor.SetBlendIterations(parameters.blendOffset);
                record.elements.ForEach(e => meshAreaConstructor.AddPath(e));

                meshAreaConstructor.uvCoordsByMaxBounds = parameters.uvCoordsByMaxBounds;

                var meshes = meshAreaConstructor.Generate();

                var mogMain = new MeshObjectGenerator(parameters.material.name, parameters.unityLayer, meshes, parameters.material);
                mogMain.Generate(MeshObjectGenerator.mogType.Renderer).ForEach(d => d.transform.SetParent(decalsGO.transform));

                if (parameters.addDrape)
                {
                    AreaUtils.GenerateDrape("Decals", meshes, parameters.drapeMat).ForEach(d => d.transform.SetParent(decalsGO.transform));
                }

            }

            foreach (var record in bcData.orDecals.list)
            {
                var parameters = record.placeable.parameters;
                // All oriented decal meshes of one payload are combined into a single mesh before
                // its object is generated.
                var mesh = record.elements.CombineMeshes();

                var mogMain = new MeshObjectGenerator(parameters.material.name, parameters.unityLayer, mesh, parameters.material);
                mogMain.Generate(MeshObjectGenerator.mogType.Renderer).ForEach(d => d.transform.SetParent(decalsGO.transform));

                if (parameters.addDrape)
                {
                    AreaUtils.GenerateDrape("Decals", mesh.AsList(), parameters.drapeMat).ForEach(d => d.transform.SetParent(decalsGO.transform));
                }
            }


            // WALLS
            var wallsGO = new GameObject("Walls");
            results.Add(wallsGO);

            foreach (var wpRecord in bcData.walls.list)
            {
                // One generator per wall payload builds a separate wall object for each placement
                // from its aligned path and openings.
                WallGenerator wallGen = new WallGenerator(wpRecord.placeable.parameters);

                foreach (var data in wpRecord.elements)
                {
                    var wall = wallGen.Generate(data.path, data.openings);
                    wall.transform.SetParent(wallsGO.transform);
                }
            }

            // LIGHTS
            GameObject lightsGO = new GameObject("Lights");
            results.Add(lightsGO);
            foreach (var lRecord in bcData.lights.list)
            {
                var parameters = lRecord.placeable;
                var elements = lRecord.elements;

                for (int i = 0; i < elements.Count; i++)
                {
                    var go = AddLight(elements[i], parameters);
                    go.transform.SetParent(lightsGO.transform);
                }

                // Halos add a MapPropArray to the Lights object, one per light payload. Each halo
                // keeps only its light's position: rotation is dropped and scale is haloSize on
                // all axes. By the argument order of the Props call, halos cast no shadow, use a
                // render distance of 6000 and use frustum culling.
                if (parameters.enableHalo)
                {
                    var trsHalo = elements.Select(m => Matrix4x4.TRS(m._T(), Quaternion.identity, Vector3.one * parameters.haloSize)).ToList();

                    var haloPA = lightsGO.AddComponent<MapPropArray>();
                    haloPA.isNightOnly = parameters.isNightOnly;
                    haloPA.SetAssets(parameters.haloRenderData, false, GLOBALS.LAYER_MAPPROPS_BIT_OFFSET, trsHalo, 6000, true);

                }
            }

            return results;
        }

        /// <summary>
        /// Builds one point light at the given matrix on the map props layer, the same layer the
        /// halo arrays use.
        /// </summary>
        protected GameObject AddLight(Matrix4x4 trs, PreplacedLightParameters parameters)
        {
            GameObject go = new GameObject(parameters.name);
            // The matrix is set while the object has no parent. SetParent with one argument keeps
            // the world pose, so trs still places the light after it goes under Lights.
            go.transform.SetLocalTRS(trs);
            go.layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;

            var light = go.AddComponent<Light>();
            light.type = LightType.Point;
            light.intensity = parameters.intensity;
            light.color = parameters.color;
            light.range = parameters.radius;

            var ilight = go.AddComponent<Regiments.InstancedDrawers.InstancedLight>();
            ilight.isNightOnly = parameters.isNightOnly;

            if (parameters.isDestructible)
            {
                // Destructible lights get a module built from the same parameters, instanced light
                // and matrix, parented under the light object.
                DestructibleLightModule.MakeDestructibleModule(parameters, ilight, trs).transform.parent = go.transform;
            }

            return go;
        }

        // -------------------------------
        // ADD TO CHUNK DATA
        // -------------------------------

        // MAP BLOCK
        protected virtual void AddData(Matrix4x4 trs, MapBlockParameters blockParams, ref MapBlockChunkData bcData)
        {
            bcData.Add(blockParams, trs);
        }

        // PROCEDURAL DISTRIBUTION
        protected virtual void AddData(DistributorResult distribution, ref MapBlockChunkData bcData)
        {
            // The cast throws if a result's distributable is not MapBlockParameters.
            var parameter = (MapBlockParameters)distribution.distributable;
            for (int i = 0; i < distribution.DPts.Count; i++)
            {
                var pt = distribution.DPts[i];
                // The on-map test reads the translation of trs, but the block itself is placed
                // with combinedTRS.
                if (MapInfo.IsPointOnMap(pt.trs._T()))
                {
                    bcData.Add(parameter, pt.combinedTRS);
                }
            }
        }
    }
}
