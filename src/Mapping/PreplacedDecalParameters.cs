/*
 * Asset holding decal settings: the decal and drape materials, the UV mode, layer count, blend
 * offset, whether to add a drape, and the Unity layer, which defaults to the terrain layer
 * constant.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Mapping
{
    [CreateAssetMenu(menuName = "Map/Props/Decal")]
    public class PreplacedDecalParameters : ScriptableObject
    {
        public Material material;
        public Material drapeMat;
        public bool uvCoordsByMaxBounds = true;
        public int layerCount = 1;
        public float blendOffset = -10;
        public bool addDrape = true;
        [Layer]
        public int unityLayer = GLOBALS.LAYER_TERRAIN_BIT_OFFSET;
    }
}
