/*
 * Publishes the textures, arrays and numbers that terrain, field, meadow and damage shaders read
 * as global properties, all built from one ShaderInitializerParameters asset. Reload does the
 * work: it sets map extents, turns the terrain texture set and decal lists into Texture2DArrays,
 * packs colour lists into small per-layer arrays, and writes a layer count beside each so shaders
 * know how many layers are valid. It runs from OnEnable, also in edit mode, and again at scene
 * setup, where the shader variant collection is then warmed. The array fields keep the most
 * recently built arrays referenced.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




namespace meldefen.Regiments
{
    /// <summary>
    /// With ExecuteInEditMode, OnEnable and therefore Reload also run in the editor, which is why
    /// Reload branches on Application.isPlaying.
    /// </summary>
    [ExecuteInEditMode]
    public class ShaderInitializer : GlobalBehaviour
    {

        public ShaderInitializerParameters parameters;
        public ShaderVariantCollection shaderVariantsToPrewarm;

        private static SingletonAccessor<ShaderInitializer> ia = new SingletonAccessor<ShaderInitializer>(false);
        public static ShaderInitializer active => ia.instance;

        private Texture2DArray fieldColorAtlas;
        private Texture2DArray hayColorAtals;
        private Texture2DArray fieldDecAtlas;
        private Texture2DArray fieldRowAtlas;
        private Texture2DArray fieldNormAtlas;
        private Texture2DArray meadowDecAtlas;
        private Texture2DArray meadowNormAtlas;

        [SerializeField, HideInInspector]
        private Texture2D blackTexture;
        [SerializeField, HideInInspector]
        private Texture2D clearTexture;
        [SerializeField, HideInInspector]
        private Texture2D whiteTexture;



        private void OnEnable()
        {
            // _LODMult is forced to 1 only when GLOBALS.LODMult reads zero; any other value leaves
            // the global as it is.
            if (GLOBALS.LODMult == 0f) Shader.SetGlobalFloat("_LODMult", 1f);
            Shader.SetGlobalFloat("_HACK_ExposureReductionMult", 1f);
            Reload();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            // Reload runs again here so the extents and arrays are rebuilt against the MapInfo of
            // the scene that is now set up.
            Reload();

            // The isWarmedUp check keeps later scene setups from repeating the warm-up.
            if (!shaderVariantsToPrewarm.isWarmedUp)
            {
                shaderVariantsToPrewarm.WarmUp();
            }
        }


        #region Prewarms

        public void Reload()
        {
            // Without a MapInfo, both extents fall back to 10000 on X and Z.
            if (MapInfo.active != null)
            {
                var playBoundsEx = MapInfo.GetPlayBounds().extents;
                var totalBoundsEx = MapInfo.GetBounds().extents;
                // Extents are half-sizes taken from Bounds.extents; Y carries the terrain's total
                // height rather than the bounds' height, and W is 0.
                Shader.SetGlobalVector("_PLAYEXTENTS", new Vector4(playBoundsEx.x, GLOBALS.TERRAIN_TOTAL_HEIGHT, playBoundsEx.z, 0));
                Shader.SetGlobalVector("_WORLDEXTENTS", new Vector4(totalBoundsEx.x, GLOBALS.TERRAIN_TOTAL_HEIGHT, totalBoundsEx.z, 0));
            }
            else
            {
                Shader.SetGlobalVector("_PLAYEXTENTS", new Vector4(10000, GLOBALS.TERRAIN_TOTAL_HEIGHT, 10000, 0));
                Shader.SetGlobalVector("_WORLDEXTENTS", new Vector4(10000, GLOBALS.TERRAIN_TOTAL_HEIGHT, 10000, 0));
            }


            Shader.SetGlobalFloat("_TerrainMaxHeight", GLOBALS.TERRAIN_TOTAL_HEIGHT);
            // Throws when the parameters hold no terrain texture set, which aborts the rest of
            // Reload.
            SetupTerrainTextureSet(parameters.terrainTexSet);
            Shader.SetGlobalTexture("_SatMap", parameters.SatMapAlbedo);
            Shader.SetGlobalTexture("_GPNoise", parameters.generalPurposeNoise);
            Shader.SetGlobalTexture("_GPBlueNoise", parameters.blueNoise);
            Shader.SetGlobalTexture("_TerrainDamageAlbedo", parameters.terrainDamageAlbedo);
            Shader.SetGlobalTexture("_TerrainDamageNormal", parameters.terrainDamageNormal);
            Shader.SetGlobalColor("_DamageColor", parameters.damageColor);
            Shader.SetGlobalTexture("_TerrainDirtAlbedo", parameters.terrainDirtAlbedo);
            Shader.SetGlobalTexture("_TerrainDirtNormal", parameters.terrainDirtNormal);
            Shader.SetGlobalTexture("_TerrainDirtMask", parameters.terrainDirtMask);
            Shader.SetGlobalTexture("_ObjectDamageAlbedo", parameters.objectDamageAlbedo);
            Shader.SetGlobalTexture("_ObjectDamageNormal", parameters.objectDamageNormal);

            // Each colour becomes one layer of a 2x2 array, and the count global tells shaders how
            // many layers they may pick from.
            fieldColorAtlas = MakeFieldColorArray(parameters.fieldColors);
            Shader.SetGlobalTexture("_FieldColorsAtlas", fieldColorAtlas);
            Shader.SetGlobalFloat("_FieldColorsCount", parameters.fieldColors.Count);

            hayColorAtals = MakeFieldColorArray(parameters.hayColors);
            Shader.SetGlobalTexture("_HayColorsAtlas", hayColorAtals);
            Shader.SetGlobalFloat("_HayColorsCount", parameters.hayColors.Count);


            fieldDecAtlas = MakeTextureArray(parameters.fieldDecals);
            Shader.SetGlobalTexture("_FieldDecals", fieldDecAtlas);
            // The row array, _FieldRowMults and _FieldRowTiling are all built from fieldRows in
            // the same order, so element i of each describes the same row.
            fieldRowAtlas = MakeTextureArray(parameters.fieldRows.Select(r => r.tex).ToList());
            fieldRowAtlas.anisoLevel = 8;
            Shader.SetGlobalTexture("_FieldRows", fieldRowAtlas);

            Shader.SetGlobalFloatArray("_FieldRowMults", parameters.fieldRows.Select(r => r.blendMult).ToList());
            // SetGlobalVectorArray takes Vector4, so each Vector2 tiling is padded: a tiling of
            // (2, 3) is sent as (2, 3, 0, 0).
            var tilings = parameters.fieldRows.Select(r => new Vector4(r.tilingMult.x, r.tilingMult.y, 0, 0)).ToList();
            Shader.SetGlobalVectorArray("_FieldRowTiling", tilings);
            Shader.SetGlobalFloat("_FieldRowsCount", parameters.fieldRows.Count);


            fieldNormAtlas = MakeTextureArray(parameters.fieldDecalNormals, isLinear: true);
            Shader.SetGlobalTexture("_FieldDecalNormals", fieldNormAtlas);
            // _FieldDecalsCount comes from fieldDecals alone; normals are matched to decals by
            // layer index, so both lists need the same length and order.
            Shader.SetGlobalFloat("_FieldDecalsCount", parameters.fieldDecals.Count);

            meadowDecAtlas = MakeTextureArray(parameters.meadowDecals);
            Shader.SetGlobalTexture("_MeadowDecals", meadowDecAtlas);
            meadowNormAtlas = MakeTextureArray(parameters.meadowDecalNormals, isLinear: true);
            Shader.SetGlobalTexture("_MeadowDecalNormals", meadowNormAtlas);
            Shader.SetGlobalFloat("_MeadowDecalsCount", parameters.meadowDecals.Count);


            // In edit mode the placeholder textures are recreated on each Reload and the damage
            // map is bound to the clear one; the keyword and float let shaders take their
            // editor-view paths.
            if (!Application.isPlaying)
            {
                blackTexture = WPUtils.MakePlaceholderTexture(Color.black);
                clearTexture = WPUtils.MakePlaceholderTexture(Color.clear);
                whiteTexture = WPUtils.MakePlaceholderTexture(Color.white);

                Shader.SetGlobalTexture("_MapDamage_CURRENT", clearTexture);

                Shader.EnableKeyword("IS_EDITOR_VIEW");
                Shader.SetGlobalFloat("_EditorView", 1);
            }
            else
            {
                // In play mode both editor flags are switched off, clearing any state left by an
                // edit-mode Reload.
                Shader.DisableKeyword("IS_EDITOR_VIEW");
                Shader.SetGlobalFloat("_EditorView", 0);
            }

        }

        private void SetupTerrainTextureSet(TerrainTextureSet texSet)
        {

            if (texSet == null) throw new UnityException("No TerrainTextureSet");

            // All three lists and both multiplier arrays come from the same sets in the same
            // order, so layer i of each array and multiplier i belong to one entry.
            List<Texture2D> albedos = texSet.sets.Select(s => s.textureSet.albedo).ToList();
            List<Texture2D> normals = texSet.sets.Select(s => s.textureSet.normal).ToList();
            List<Texture2D> masks = texSet.sets.Select(s => s.textureSet.mask).ToList();

            var albMults = texSet.sets.Select(s => s.albedoMult).ToArray();
            var normMults = texSet.sets.Select(s => s.normalMult).ToArray();

            Texture2DArray terrainAlbedoArray = MakeTextureArray(albedos);
            terrainAlbedoArray.name = "TerrainAlbedoAtlas";
            // Normals and masks hold data rather than colour, so their arrays are linear, while
            // the albedo array stays sRGB.
            Texture2DArray terrainNormalArray = MakeTextureArray(normals, isLinear: true);
            terrainNormalArray.name = "TerrainNormalAtlas";
            Texture2DArray terrainMaskArray = MakeTextureArray(masks, isLinear: true);
            terrainMaskArray.name = "TerrainMaskAtlas";


            // Unity fixes a global float array's length on its first set, so writing 16 zeros
            // first reserves room for 16 layers and later, shorter lists still fit; a longer list
            // is capped at 16.
            Shader.SetGlobalFloatArray("_TerrainAlbedoMult", new float[16]);
            Shader.SetGlobalFloatArray("_TerrainNormalMult", new float[16]);

            Shader.SetGlobalFloatArray("_TerrainAlbedoMult", albMults);
            Shader.SetGlobalFloatArray("_TerrainNormalMult", normMults);

            // The layer count equals the number of sets, taken here from the albedo list.
            Shader.SetGlobalInt("_TerrainSetCount", albedos.Count);
            Shader.SetGlobalTexture("_TerrainAlbedo", terrainAlbedoArray);
            Shader.SetGlobalTexture("_TerrainNormal", terrainNormalArray);
            Shader.SetGlobalTexture("_TerrainMask", terrainMaskArray);

        }

        /// <summary>
        /// Builds a linear array without mips, with one 2x2 layer per colour and every pixel of a
        /// layer set to that colour; point filtering makes sampling return that colour exactly.
        /// </summary>
        private Texture2DArray MakeFieldColorArray(List<Color> colors)
        {
            int count = colors.Count;
            Texture2DArray texArray = new Texture2DArray(2, 2, count, TextureFormat.RGBA32, mipChain: false, linear: true);
            texArray.name = "FieldColorAtlas";
            texArray.filterMode = FilterMode.Point;
            for (int i = 0; i < count; i++)
            {
                texArray.SetPixels(new Color[] { colors[i], colors[i], colors[i], colors[i] }, i);
            }
            // Apply uploads the pixels written with SetPixels to the GPU.
            texArray.Apply();
            return texArray;
        }


        /// <summary>
        /// Width, height and format are taken from the first texture, and Graphics.CopyTexture
        /// needs every other texture to match them; an empty list throws on textures[0].
        /// </summary>
        private Texture2DArray MakeTextureArray(List<Texture2D> textures, bool isLinear = false)
        {
            int count = textures.Count;
            var firstTex = textures[0];
            Texture2DArray texArray = new Texture2DArray(firstTex.width, firstTex.height, count, firstTex.format, mipChain: true, linear: isLinear);


            texArray.filterMode = FilterMode.Bilinear;

            for (int i = 0; i < count; i++)
            {
                // Each mip level the source has is copied into the same level of layer i; levels
                // of the array's full mip chain that a source lacks are not filled here.
                for (int miplevel = 0; miplevel < textures[i].mipmapCount; ++miplevel)
                    Graphics.CopyTexture(textures[i], 0, miplevel, texArray, i, miplevel);

            }




            // No Apply follows: the layers and their mips were copied on the GPU, and Apply would
            // upload the empty CPU-side copy over them.
            return texArray;
        }
        #endregion

    }


}
