/*
 * Holds the line-of-sight grid as a flat byte array with one byte per step-sized cell, stored row
 * by row along x, where cell (xx, zz) sits at xx + zz * xLength. It converts between world
 * positions and cell indices. Recache sizes the grid from the map bounds and fills it. Prepare
 * copies the bytes into a native array when the component is enabled, and OnDisable disposes that
 * array.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping
{
    [ExecuteAlways]
    public class LOSMap : MonoBehaviour
    {
        [SerializeField] protected int xLength;
        [SerializeField] protected int zLength;
        [SerializeField] protected Vector3 offset;

        public byte[] map;

        public LOSMapData mapData { get; protected set; }
        public bool isPrepared { get; protected set; }

        public const float step = 2;

        public static LOSMap active
        {
            get { return instance_LOSMap.instance; }
        }

        private static SceneSingletonAccessor<LOSMap> instance_LOSMap = new SceneSingletonAccessor<LOSMap>(false);

        //Load
        public void Prepare()
        {
            // Prevents a second native copy from replacing mapData without the earlier array being
            // disposed.
            if (isPrepared)
                return;

            Unity.Collections.NativeArray<byte> nativeArray = new Unity.Collections.NativeArray<byte>(map, Unity.Collections.Allocator.Persistent);
            mapData = new LOSMapData(nativeArray, xLength, zLength, offset);

            isPrepared = true;
        }

        void OnEnable()
        {
            Prepare();
        }

        void OnDisable()
        {
            if (isPrepared)
            {
                mapData.Dispose();
                isPrepared = false;
            }
        }

        public void Recache()
        {
            Bounds mapBounds = MapInfo.GetBounds();
            // Half the bounds size on XZ becomes the offset that GetID adds to positions and
            // GetPos subtracts.
            offset = mapBounds.extents._XZ();

            // Rounded up so partial cells are kept: a width of 101 with step 2 gives 51 columns.
            xLength = Mathf.CeilToInt(mapBounds.size.x / step);
            zLength = Mathf.CeilToInt(mapBounds.size.z / step);
            map = new byte[xLength * zLength];

            // The generator reads cell positions through LOSMap.active, which uses these freshly
            // set sizes when this map is the active one.
            LOSMapGenerator.ApplyLOSBlocks(ref map);
            LOSMapDebugger.active.RebuildMesh();
        }




        public byte GetByte(Vector3 position)
        {
            int xx, zz;
            GetID(position, out xx, out zz);

            // Negative or too-large indices are rejected instead of wrapping into a neighbouring
            // row.
            if (xx >= xLength || xx < 0 || zz < 0 || zz >= zLength)
                throw new UnityException("LOSMap Exception: Position outside the map");

            int overallID = xx + zz * xLength;
            return map[overallID];
        }


        /// <summary>
        /// Example: with offset (100, 0, 50), position (-99, 0, -47) gives cell (0, 1).
        /// </summary>
        public void GetID(Vector3 position, out int xx, out int zz)
        {
            var positionOffset = position + offset;
            xx = Mathf.FloorToInt(positionOffset.x / step);
            zz = Mathf.FloorToInt(positionOffset.z / step);
        }

        public Vector3 GetPos(int xx, int zz)
        {
            // Find pos
            float posX = xx * step - offset.x;
            float posZ = zz * step - offset.z;

            return new Vector3(posX, 0, posZ);
        }

        public Vector3 GetPos(int ii)
        {
            int xx, zz;
            Get2DID(ii, out xx, out zz);

            return GetPos(xx, zz);
        }

        public void Get2DID(int ii, out int xx, out int zz)
        {
            // Integer division already truncates: for xLength 5, index 7 gives zz 1 and xx 2.
            zz = Mathf.FloorToInt(ii / xLength);
            xx = ii - zz * xLength;
        }
    }

    public struct LOSMapData
    {
        [Unity.Collections.ReadOnly]
        public Unity.Collections.NativeArray<byte> map;

        public int xLength;
        public int zLength;
        public int pointCount;
        public Vector3 offset;

        public LOSMapData(Unity.Collections.NativeArray<byte> map, int xLength, int zLength, Vector3 offset)
        {
            this.map = map;
            this.xLength = xLength;
            this.zLength = zLength;
            this.pointCount = xLength * zLength;
            this.offset = offset;
        }

        public void Dispose()
        {
            map.Dispose();
        }
    }
}
