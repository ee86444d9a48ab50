/*
 * Packs platoon icon sprites from PlatoonIcons into Texture2DArrays and publishes them as global
 * shader textures, so label shaders can pick an icon by layer index. Reload runs on enable and
 * again on scene setup. Each run builds new arrays for type icons, type modifiers, XP ranks,
 * backgrounds and allegiance. MakeTextureArray sizes every array from its first texture and copies
 * each texture's mips into its own layer on the GPU.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabelManager : GlobalBehaviour
    {
        /// <summary>
        /// Gives other code singleton access through active.
        /// </summary>
        private static SingletonAccessor<PltLabelManager> ia = new SingletonAccessor<PltLabelManager>();
        public static PltLabelManager active => ia.instance;

        [Space(15)]
        public Color iconColorSelected;
        public Color iconColorUnselected;
        public Color criticalColor;
        public Color lowColor;
        public Color refitColor;

        public Color aimColor;
        public Color reloadColor;

        
        private void OnEnable() => Reload();

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        public void Reload()
        {
            PlatoonIcons picons = PlatoonIcons.active;


            // Type Icons
            List<KeyValuePair<eDisplayType, Sprite>> typeIcons = new List<KeyValuePair<eDisplayType, Sprite>>(picons.iconsByType);
            // Sorted by enum value, so the layer order follows the enum rather than the order in
            // which the source lists its entries.
            typeIcons.Sort((kvp1, kvp2) => (int)kvp1.Key - (int)kvp2.Key);

            var typeIconTextures = typeIcons.Select(kvp => kvp.Value.texture).ToList();

            // The two unidentified icons take layers 0 and 1, pushing every type icon up by two:
            // sorted keys 0, 1 and 3 end up on layers 2, 3 and 4.
            typeIconTextures.Insert(0, picons.unidentifiedIcon.texture);
            typeIconTextures.Insert(1, picons.unidentifiedCoyIcon.texture);
            
            Texture2DArray typeArray = MakeTextureArray(typeIconTextures);
            typeArray.name = "_TypeIconsTexArray";

            // The shader reads the array under this global name, so the name and the layer layout
            // must match the shader side.
            Shader.SetGlobalTexture("_TypeIconsTexArray", typeArray);


            // Type Mods
            List<KeyValuePair<eDisplayMod, Sprite>> modIcons = new List<KeyValuePair<eDisplayMod, Sprite>>(picons.modifierIcons);
            // Modifier layers follow the sorted enum order from layer 0, with no reserved slots.
            modIcons.Sort((kvp1, kvp2) => (int)kvp1.Key - (int)kvp2.Key);
            List<Texture2D> modIconTextures = modIcons.Select(kvp => kvp.Value.texture).ToList();

            Texture2DArray modsArray = MakeTextureArray(modIconTextures);
            modsArray.name = "_TypeModsTexArray";

            Shader.SetGlobalTexture("_TypeModsTexArray", modsArray);


            // XP
            List<Texture2D> xpIcons = new List<Texture2D>()
            {
                picons.rank0.texture,
                picons.rank1.texture,
                picons.rank2.texture,
                picons.rank3.texture
            };
            // The layer index equals the rank, 0 to 3.
            Texture2DArray xpArray = MakeTextureArray(xpIcons);
            xpArray.name = "_XPTexArray";

            Shader.SetGlobalTexture("_XPTexArray", xpArray);


            // Backgrounds
            List<Texture2D> bkgIcons = new List<Texture2D>()
            {
                picons.bkg.texture,
                picons.bkgCoy.texture,
            };
            // Layer 0 holds bkg and layer 1 holds bkgCoy.
            Texture2DArray bkgArray = MakeTextureArray(bkgIcons);
            bkgArray.name = "_BkgTexArray";

            Shader.SetGlobalTexture("_BkgTexArray", bkgArray);


            // Allegiance
            List<Texture2D> allegianceIcons = new List<Texture2D>()
            {
                picons.allegianceAlly.texture,
                picons.allegianceEny.texture,
            };
            // Layer 0 holds the ally icon and layer 1 the enemy icon.
            Texture2DArray alliegiancyArray = MakeTextureArray(allegianceIcons);
            alliegiancyArray.name = "_AllegianceTexArray";

            Shader.SetGlobalTexture("_AllegianceTexArray", alliegiancyArray);
        }

        /// <summary>
        /// Needs a non-empty list whose textures share the first one's width, height and format. An
        /// empty list throws on textures[0], and Graphics.CopyTexture needs matching sizes and
        /// compatible formats.
        /// </summary>
        private Texture2DArray MakeTextureArray(List<Texture2D> textures, bool isLinear = false)
        {
            int count = textures.Count;
            Texture2D first = textures[0];
            
            // Created with a mip chain; isLinear chooses the colour space, and Reload always
            // leaves it false, which means sRGB.
            Texture2DArray texArray = new Texture2DArray(first.width, first.height, count, first.format, true, isLinear);
            // Bilinear filtering is set on the array as a whole, not on each layer.
            texArray.filterMode = FilterMode.Bilinear;
            
            for (int texIndex = 0; texIndex < count; texIndex++)
            {
                // Each source mip level goes into the same mip level of layer texIndex.
                for (int mipIndex = 0; mipIndex < textures[texIndex].mipmapCount; mipIndex++)
                {
                    Graphics.CopyTexture(textures[texIndex], 0, mipIndex, texArray, texIndex, mipIndex);
                }
            }
            
            // No Apply follows: the layers and their mips were copied on the GPU, and Apply would
            // upload the empty CPU-side copy over them.

            return texArray;
        }
    }
}
