/*
 * Stores a grid of 5-unit cells over the map bounds, one byte per cell, with mobility in the low
 * four bits and cover in the high four. Recache sizes and fills the grid and then asks the
 * debugger to redraw, so it needs MapInfo and an active MobilityMapDebugger. The other methods
 * convert between world positions, 2D cell coordinates and the flat row-major index xx + zz *
 * xLength.
 */
using meldefen.Regiments;
using System;
using UnityEngine;

namespace meldefen.Mapping
{
    public class MobilityMap : MonoBehaviour
    {
        public byte[] map;
        [SerializeField]
        protected int xLength;
        [SerializeField]
        protected int zLength;
        [SerializeField]
        protected Vector3 offset;

        public const float step = 5f;

        public const byte coverMask = 240;
         //byte 11110000
        public const byte mobilityMask = 15;
         //byte 00001111
        public static MobilityMap active { get { return _instance.instance; } }
        static SceneSingletonAccessor<MobilityMap> _instance = new SceneSingletonAccessor<MobilityMap>(false);


        public void Recache()
        {
            var bounds = MapInfo.GetBounds();
            // GetID adds this offset to every position, so the point at -offset lands at the
            // corner of cell (0,0).
            offset = bounds.extents._XZ();

            // Rounding up covers a partial last cell: a size of 1003 gives 201 columns.
            xLength = Mathf.CeilToInt(bounds.size.x / step);
            zLength = Mathf.CeilToInt(bounds.size.z / step);
            map = new byte[xLength * zLength];

            MobilityMapGenerator.ApplyTerrain(ref map, 10f);

            MobilityMapDebugger.active.RebuildMesh();
        }


        /// <summary>
        /// Returns the movement and cover key values of the point in the map closest to the passed position.
        /// </summary>
        public void GetData(Vector3 position, out eMobility mobility, out eCover cover)
        {
            var val = GetByte(position);
            mobility = (eMobility)(val & mobilityMask);
            // A byte of 0x32 gives mobility 2 and cover 3.
            cover =    (eCover)   ((val & coverMask) >> 4);
        }


        public byte ToByte(eMobility mobility, eCover cover)
        {
            return (byte)((byte)eMobility.Normal | (byte)mobility | ((byte)cover << 4));
        }

        public byte GetByte(Vector3 position)
        {
            int xx, zz;
            GetID(position, out xx, out zz);

            // FloorToInt yields -1 just below the grid origin, so negative indices are rejected
            // here as well as ones past the far ends.
            if (xx >= xLength || xx < 0 || zz < 0 || zz >= zLength)
                throw new UnityException("MobilityMap Exception: Position outside the map");

            return map[xx + zz * xLength];
        }


        public void GetID(Vector3 position, out int xx, out int zz)
        {
            var pos = position + offset; //empty space is 0 val

            xx = Mathf.FloorToInt(pos.x / step);
            zz = Mathf.FloorToInt(pos.z / step);
        }

        public Vector3 GetPos(int xx, int zz)
        {
            // Returns the cell's minimum corner at y 0, not its centre; with step 5, xx 2 gives x
            // = 10 - offset.x.
            return new Vector3(xx * step - offset.x, 0, zz * step - offset.z);
        }

        public Vector3 GetPos(int ii)
        {
            int xx, zz;
            Get2DID(ii, out xx, out zz);
            return GetPos(xx, zz);
        }

        public void Get2DID(int ii, out int xx, out int zz)
        {
            // ii / xLength is already integer division; with xLength 10, ii 23 gives zz 2 and xx
            // 3.
            zz = Mathf.FloorToInt(ii / xLength);
            xx = ii - zz * xLength;
        }
    }
}
