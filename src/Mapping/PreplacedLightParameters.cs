/*
 * Light prop asset that can be placed inside blocks. It carries the light's color, intensity,
 * radius and flags. It lazily builds halo render data whose mesh is a copy of the halo mesh with
 * every vertex colored in the light color. Two placeables count as the same payload only when they
 * are this exact asset.
 */
using meldefen.Mapping.PropAreaConstruction;
using UnityEngine;

namespace meldefen.Mapping
{
    [CreateAssetMenu(menuName = "Map/Props/Light")]
    public class PreplacedLightParameters : ScriptableObject, IBlockPlaceable
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float radius = 50f;
        public bool isNightOnly = true;
        public bool isDestructible = true;
        
        /// <summary>
        /// _haloRenderData is the source, and _preparedRenderData caches the recolored copy built
        /// from it.
        /// </summary>
        [SerializeField] protected RenderData _haloRenderData;
        [SerializeField] protected RenderData _preparedRenderData;
        [Space(height: 5f)] public bool enableHalo = true;
        public float haloSize = 5f;

        public RenderData haloRenderData
        {
            get
            {
                // The copy is rebuilt only when the cache is missing or reports itself invalid.
                // Otherwise the same cached data is returned.
                if (_preparedRenderData == null || !_preparedRenderData.IsValid())
                {
                    // A null source mesh produces render data with a null mesh.
                    var preparedHaloMesh = PrepareMesh(_haloRenderData.mesh);
                    _preparedRenderData = new RenderData(preparedHaloMesh, _haloRenderData.materials);
                }
                
                return _preparedRenderData;
            }
        }

        bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
        {
            var otherLight = other as PreplacedLightParameters;
            if (otherLight == null)
            {
                return false;
            }
            // Uses reference equality, so a different asset with identical settings is not the
            // same payload.
            return otherLight == this;
        }
        
        protected virtual Mesh PrepareMesh(Mesh mesh)
        {
            if (mesh == null)
            {
                return null;
            }

            // Works on a clone so that the shared source mesh keeps its own vertex colors.
            var instanced = Instantiate(mesh);
            instanced.name = mesh.name + "_prep";

            var vertCount = instanced.vertexCount;
            var colors = new Color[vertCount];
            for (var i = 0; i < vertCount; i++)
            {
                colors[i] = this.color;
            }

            instanced.colors = colors;

            return instanced;
        }
    }
}
