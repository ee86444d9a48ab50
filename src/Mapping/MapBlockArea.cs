/*
 * Collects the MapBlock children of this object that lie on the map and hands them to a
 * MapBlockChunker, which builds the generated objects; the pre and post passes return empty lists.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping {
    public class MapBlockArea : MonoBehaviour, IGenerateableArea {
        public string prefix { get { return "Blocks_"; } } //go name
        public Color areaColor;

        /* IGenearateableArea */
        string IGenerateableArea.genName { get { return name; } }

        protected void Reset() {
            areaColor = new Color(1f, 0.75f, 0.16f);
        }

        public static List<T> GetAllAreasOnScene<T>() where T : MapBlockArea {
            // Only areas that are both active and enabled are returned.
            return FindObjectsOfType<T>().Where(a => a.isActiveAndEnabled).ToList();
        }

        public virtual List<GameObject> PreGen() {
            return new List<GameObject>() {
            };
        }

        public List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();

            List<MapBlock> blocks = GetBlocks();

            MapBlockChunker mbc = new MapBlockChunker();
            res.AddRange(mbc.GenerateChunks(blocks));

            return res;
        }

        public virtual List<GameObject> Postprocess() {
            return new List<GameObject>() {

            };
        }

        #region gadgets
        public List<MapBlock> GetBlocks() {
            Bounds mapBounds = MapInfo.GetBounds();

            // Inactive children are skipped, and blocks whose bounds miss the map bounds in the XZ
            // plane are removed, so height alone never excludes a block.
            List<MapBlock> blocks = GetComponentsInChildren<MapBlock>(false).ToList();
            blocks.RemoveAll(b => {
                return !(b.GetBounds().IntersectsXZ(mapBounds));
            });
            return blocks;
        }

        public List<MPath> GetBlockPaths() {
            return GetBlocks().Select(b => b.GetPath())
                              .ToList();
        }

        public List<MShape> GetBlockShapes() {
            // Each block's path becomes one shape, in block order.
            return GetBlockPaths().Select(p => new MShape(p))
                                  .ToList();
        }
        #endregion
    }
}
