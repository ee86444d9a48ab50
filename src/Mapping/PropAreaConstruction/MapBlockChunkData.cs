/*
 * Collects the contents of placed map block prefabs and groups them by payload before any scene
 * objects are built. Add reads each kind of preplaced component from a block prefab and moves its
 * transform, path, mesh or wall into the block's frame. Most kinds are then aligned through
 * MapHeightQueries before being filed in that kind's PlaceList. PostProcess must run once after
 * all Add calls, since it alone fills lights. Each PlaceList merges entries whose payloads
 * IsSamePayload treats as equal, so one record can hold placements from many blocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapBlockChunkData
    {
        public PlaceList<MultiPropParameters, Matrix4x4> props;
        public PlaceList<LODPropParameters, Matrix4x4> lodProps;

        public PlaceList<PreplacedLightParameters, Matrix4x4> lights;
        /// <summary>
        /// These are raw light placements. They are not built directly; PostProcessLights thins
        /// them into lights.
        /// </summary>
        public PlaceList<PreplacedLight, Matrix4x4> lightRecords;
        public PlaceList<PreplacedVariableLight, Matrix4x4> varlightRecords;

        public PlaceList<PreplacedLOSArea, MPath> losAreas;
        public PlaceList<PreplacedNavArea, MPath> navAreas;
        public PlaceList<PreplacedDecal, MPath> decals;
        public PlaceList<PreplacedOrientedDecal, Mesh> orDecals;
        public PlaceList<WallPath, WallPathData> walls;

        public MapBlockChunkData()
        {
            props = new PlaceList<MultiPropParameters, Matrix4x4>();
            lodProps = new PlaceList<LODPropParameters, Matrix4x4>();
            losAreas = new PlaceList<PreplacedLOSArea, MPath>();
            navAreas = new PlaceList<PreplacedNavArea, MPath>();
            decals = new PlaceList<PreplacedDecal, MPath>();
            orDecals = new PlaceList<PreplacedOrientedDecal, Mesh>();
            walls = new PlaceList<WallPath, WallPathData>();
            lights = new PlaceList<PreplacedLightParameters, Matrix4x4>();
            lightRecords = new PlaceList<PreplacedLight, Matrix4x4>();
            varlightRecords = new PlaceList<PreplacedVariableLight, Matrix4x4>();
        }

        public void Add(MapBlockParameters block, Matrix4x4 trs)
        {
            var blockPrefab = block.blockPrefab;

            // GetComponentsInChildren also returns components on the prefab root itself. Each
            // kind's array is passed, together with the block matrix, to its own Add method.
            PreplacedProp[] preProps = blockPrefab.GetComponentsInChildren<PreplacedProp>();
            AddProps(preProps, trs);

            PreplacedLODProp[] preLODProps = blockPrefab.GetComponentsInChildren<PreplacedLODProp>();
            AddProps(preLODProps, trs);

            PreplacedVariableProp[] preVarProps = blockPrefab.GetComponentsInChildren<PreplacedVariableProp>();
            AddProps(preVarProps, trs);

            PreplacedLOSArea[] preLOSAs = blockPrefab.GetComponentsInChildren<PreplacedLOSArea>();
            AddLOSAreas(preLOSAs, trs);

            PreplacedNavArea[] preNavs = blockPrefab.GetComponentsInChildren<PreplacedNavArea>();
            AddNavAreas(preNavs, trs);

            PreplacedDecal[] preDecals = blockPrefab.GetComponentsInChildren<PreplacedDecal>();
            AddDecals(preDecals, trs);

            PreplacedOrientedDecal[] preORDecals = blockPrefab.GetComponentsInChildren<PreplacedOrientedDecal>();
            AddOrientDecals(preORDecals, trs);
            
            WallPath[] preWalls = blockPrefab.GetComponentsInChildren<WallPath>();
            AddWalls(preWalls, trs);

            var preLights = blockPrefab.GetComponentsInChildren<PreplacedLight>().ToList();
            var preVarLights = blockPrefab.GetComponentsInChildren<PreplacedVariableLight>().ToList();
            AddLights(preLights, preVarLights, trs);
        }

        public void PostProcess()
        {
            PostProcessLights();
        }

        // ------------------------------------------------------------------
        // SUB ROUTINES TO ADD SPECIFIC CLASSES TO their CHUNK DATA CONTAINER
        // ------------------------------------------------------------------
        public void AddProps(IList<PreplacedProp> props, Matrix4x4 trs)
        {
            for (int i = 0; i < props.Count; i++)
            {
                // The block matrix is applied on the left, so the prop's own TRS is taken in the
                // block's frame before height alignment.
                this.props.Add(props[i].parameters, GetAlignedTRS(trs * props[i].GetTRS()));
            }
        }

        public void AddProps(IList<PreplacedLODProp> props, Matrix4x4 trs)
        {
            for (int i = 0; i < props.Count; i++)
            {
                this.lodProps.Add(props[i].parameters, GetAlignedTRS(trs * props[i].GetTRS()));
            }
        }

        public void AddProps(IList<PreplacedVariableProp> props, Matrix4x4 trs)
        {
            for (int i = 0; i < props.Count; i++)
            {
                // A placement goes to the LOD list when the draw exceeds 0.5 or when its
                // parameters have no plain props. A variable prop that does have plain props
                // therefore lands in either list with roughly even odds.
                if (UnityEngine.Random.value > 0.5f || !props[i].parameters.hasProps)
                {
                    props[i].GetRandomLODProp(out var p, out var trs0);
                    lodProps.Add(p, GetAlignedTRS(trs * trs0));
                }
                else
                {
                    props[i].GetRandomProp(out var p, out var trs0);
                    this.props.Add(p, GetAlignedTRS(trs * trs0));
                }
            }
        }

        public void AddLOSAreas(IList<PreplacedLOSArea> preLOSs, Matrix4x4 trs)
        {
            for (int i = 0; i < preLOSs.Count; i++)
            {
                // The component's bounds become an XZ outline path. That path is moved into the
                // block's frame and then height-aligned.
                var p = preLOSs[i].bounds.asMPathXZ().GetTransformedPath(trs);
                p = MapHeightQueries.GetAlignedPath(p);

                losAreas.Add(preLOSs[i], p);
            }
        }

        public void AddNavAreas(IList<PreplacedNavArea> preNavs, Matrix4x4 trs)
        {
            for (int i = 0; i < preNavs.Count; i++)
            {
                var area = preNavs[i].bounds.asMPathXZ().GetTransformedPath(trs);
                area = MapHeightQueries.GetAlignedPath(area);

                navAreas.Add(preNavs[i], area);
            }
        }

        public void AddDecals(IList<PreplacedDecal> preDecals, Matrix4x4 trs)
        {
            for (int i = 0; i < preDecals.Count; i++)
            {
                var path = preDecals[i].path.GetActualPath().GetTransformedPath(trs);
                path = MapHeightQueries.GetAlignedPath(path);

                decals.Add(preDecals[i], path);
            }
        }

        public void AddOrientDecals(IList<PreplacedOrientedDecal> preDecals, Matrix4x4 trs)
        {
            for (int i = 0; i < preDecals.Count; i++)
            {
                // Oriented decals keep their mesh as transformed and, unlike the path-based kinds,
                // are not height-aligned.
                var mesh = preDecals[i].GetPathMesh();
                mesh.TransformMesh(trs);
                orDecals.Add(preDecals[i], mesh);
            }
        }

        public void AddWalls(IList<WallPath> preWalls, Matrix4x4 trs)
        {
            for (int i = 0; i < preWalls.Count; i++)
            {
                // Opening positions come from each opening's transform.position mapped through the
                // block matrix. AlignPoints is not reassigned, so it adjusts that list in place.
                var osPoints = preWalls[i].GetComponentsInChildren<WallOpening>().ToList().Select(o => trs.MultiplyPoint3x4(o.transform.position)).ToList();
                var path = preWalls[i].path.GetActualPath().GetTransformedPath(trs);
                MapHeightQueries.AlignPoints(osPoints);
                path = MapHeightQueries.GetAlignedPath(path);

                walls.Add(preWalls[i], new WallPathData(path, osPoints));
            }
        }

        public void AddLights(IList<PreplacedLight> preLights, IList<PreplacedVariableLight> preVarLights, Matrix4x4 trs)
        {
            for (int i = 0; i < preLights.Count; i++)
            {
                // Fixed and variable lights get the same block-frame composition and height
                // alignment as props.
                lightRecords.Add(preLights[i], GetAlignedTRS(trs * preLights[i].GetTRS()));
            }
            for (int i = 0; i < preVarLights.Count; i++)
            {
                varlightRecords.Add(preVarLights[i], GetAlignedTRS(trs * preVarLights[i].GetTRS()));
            }
        }


        // -----
        // POST - PROCESSES
        // ----
        public void PostProcessLights()
        {
            // Records are merged by payload across all blocks, so thinning counts placements in
            // insertion order over the whole chunk, not per block. Example: placeOneEach 3 with
            // seven placements keeps indices 0, 3 and 6. Running this twice would add the kept
            // lights again.
            foreach (var lightRec in lightRecords.list)
            {
                var parameters = lightRec.placeable.parameters;
                var list = lightRec.elements;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i % lightRec.placeable.placeOneEach == 0)
                    {
                        lights.Add(parameters, list[i]);
                    }
                }
            }

            foreach (var varLightRec in varlightRecords.list)
            {
                var list = varLightRec.elements;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i % varLightRec.placeable.placeOneEach == 0)
                    {
                        // Each kept variable placement draws its own light parameters. The lights
                        // list then merges those with any matching fixed-light record.
                        lights.Add(varLightRec.placeable.GetRandomLight(), list[i]);
                    }
                }
            }
        }

        // ------------------------
        // HELPERS
        // ------------------------
        private Matrix4x4 GetAlignedTRS(Matrix4x4 trs)
        {
            // The matrix's own translation height is passed to MapHeightQueries along with the
            // matrix.
            var height = trs._T().y;
            return MapHeightQueries.GetAlignedTRS(trs, height);
        }
    }

    /// <summary>
    /// Pairs one placeable payload with every placement recorded for it.
    /// </summary>
    public class PlaceRecord<T, Y> where T : IBlockPlaceable
    {
        public T placeable;
        public List<Y> elements;

        public PlaceRecord(T placeable)
        {
            this.placeable = placeable;
            this.elements = new List<Y>();
        }
    }

    /// <summary>
    /// Groups placements by payload. Lookup is a linear search using IsSamePayload, and the first
    /// placeable seen for a payload becomes that record's key.
    /// </summary>
    public class PlaceList<T, Y> where T:IBlockPlaceable
    {
        public List<PlaceRecord<T, Y>> list;

        public PlaceList()
        {
            list = new List<PlaceRecord<T, Y>>();
        }

        public void Add(PlaceRecord<T, Y> record)
        {
            // A whole record is merged into any matching existing record rather than appended as a
            // separate record.
            Add(record.placeable, record.elements);
        }

        public void Add(T placeable, IList<Y> elements)
        {
            GetRecord(placeable).elements.AddRange(elements);
        }

        public void Add(T placeable, Y element)
        {
            GetRecord(placeable).elements.Add(element);
        }

        protected PlaceRecord<T, Y> GetRecord(T placeable)
        {
            var record = list.Find(r => r.placeable.IsSamePayload(placeable));
            if (record == null)
            {
                record = new PlaceRecord<T, Y>(placeable);
                list.Add(record);
            }
            return record;
        }
    }
}
