/*
 * Asset holding the inputs that ShaderInitializer.Reload publishes to shaders: noise, damage and
 * dirt textures, the terrain texture set, field and meadow decal lists, field colours and rows,
 * and a satellite albedo. TerrainTextureSet lists the terrain layers with a multiplier pair for
 * each.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "SceneRendering/ShaderInitializerParameters")]
    public class ShaderInitializerParameters : ScriptableObject
    {
        [Header("Noises")]
        public Texture2D generalPurposeNoise;
        public Texture2D blueNoise;

        [Space(5)]
        [Header("Terrain")]
        public TerrainTextureSet terrainTexSet;
 

        [Space(5),Header("Service Textures")]
        public Texture2D terrainDamageAlbedo;
        public Texture2D terrainDamageNormal;
        public Color damageColor;
        [Space(3)]
        public Texture2D terrainDirtAlbedo;
        public Texture2D terrainDirtNormal;
        public Texture2D terrainDirtMask;
        [Space(3)]
        public Texture2D objectDamageAlbedo;
        public Texture2D objectDamageNormal;


        [Space(5)]
        public List<Color> fieldColors;
        public List<Color> hayColors;
        /// <summary>
        /// fieldDecals pairs with fieldDecalNormals by index, as meadowDecals does with
        /// meadowDecalNormals; the textures in each list must share size and format to fill one
        /// array.
        /// </summary>
        public List<Texture2D> fieldDecals;
        public List<Texture2D> fieldDecalNormals;
        [Space(3)]
        public List<FieldRowRecord> fieldRows;

        [Space(3)]
        public List<Texture2D> meadowDecals;
        public List<Texture2D> meadowDecalNormals;


        [Space(3)]
        public Texture2D SatMapAlbedo;


        [Space(3)]
        public ComputeShader BufferCopyCS;
        [Space(3)]
        public ComputeShader CullingCS;

        [System.Serializable]
        public class FieldRowRecord
        {
            public Texture2D tex;
            /// <summary>
            /// blendMult becomes this row's entry in _FieldRowMults, and tilingMult becomes its
            /// entry in _FieldRowTiling.
            /// </summary>
            [Range(0, 2)]
            public float blendMult = 1;
            public Vector2 tilingMult = new Vector2(1, 1);
        }



    }


    [CreateAssetMenu(menuName = "SceneRendering/TerrainTextureSet")]
    public class TerrainTextureSet : ScriptableObject
    {
        /// <summary>
        /// The 16 limit matches the 16-element multiplier arrays that ShaderInitializer reserves;
        /// entries beyond 16 are cut from those arrays.
        /// </summary>
        [Header("ALL TEXTURES MUST BE SAME SIZE! If more than 16 is required - change array sizes in TerrainStandard.cginc")]
        public List<TexData> sets;

        [System.Serializable]
        public class TexData
        {
            public TextureSet textureSet;
            /// <summary>
            /// albedoMult and normalMult become this layer's entries in _TerrainAlbedoMult and
            /// _TerrainNormalMult.
            /// </summary>
            [Range(0, 10)]
            public float albedoMult = 1;
            [Range(0, 10)]
            public float normalMult = 1;
        }
    }


}
