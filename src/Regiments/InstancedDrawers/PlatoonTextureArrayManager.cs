/*
 * Packs editor-assigned texture lists into Texture2DArrays, publishes them as global shader
 * textures, and maps a texture back to its slice index. MakeAtlases runs when the component is
 * enabled and again whenever video settings change. Each run rebuilds every array and, for the
 * indexed groups, a list of instance IDs kept in the same order as the source list, so list
 * position equals slice index. The Get*Index lookups read those ID lists, so they only work after
 * MakeAtlases has run, and they throw for textures not in the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class PlatoonTextureArrayManager : GlobalBehaviour
    {
        /// <summary>
        /// Single shared instance, reached through active.
        /// </summary>
        private static SingletonAccessor<PlatoonTextureArrayManager> ia = new SingletonAccessor<PlatoonTextureArrayManager>();
        public static PlatoonTextureArrayManager active => ia.instance;

        public List<Texture2D> camoPatterns;
        /// <summary>
        /// Instance IDs in the same order as camos; position i is slice i of the camo array.
        /// </summary>
        private List<int> camoPatternGUIDs;
        public List<Texture2D> camos;
        private List<int> camosGUIDs;
        public List<Texture2D> overpaints;
        private List<int> overpaintGUIDs;

        [Space(5)]
        public List<Texture2D> natDecals;
        private List<int> natGUIDs;
        public List<Texture2D> natAirDecals;
        private List<int> natAirGUIDs;
        public List<Texture2D> regDecals;
        private List<int> regGUIDs;
        public List<Texture2D> tacDecals_Generic;
        public List<Texture2D> tacDecals_FRG;
        public List<Texture2D> tacDecals_SovRound;
        public List<Texture2D> tacDecals_SovRect;
        public List<Texture2D> tacDecals_SovStencil;
        public List<Texture2D> tacDecals_BelgianYellow;
        public List<Texture2D> tacDecals_US;

        /// <summary>
        /// Builds the arrays at once on enable, then subscribes so later video-settings changes
        /// rebuild them.
        /// </summary>
        private void OnEnable()
        {
            OnSceneSetUp();
            SettingsManager.active.VideoSettingsChanged += MakeAtlases;
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the subscription added in OnEnable.
            SettingsManager.active.VideoSettingsChanged -= MakeAtlases;
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            MakeAtlases();
        }

        public void MakeAtlases()
        {
            // Slice order follows list order, so reordering a list changes every index handed out
            // afterwards.
            var camosArray = MakeAtlas(camos, "Camos");
            Shader.SetGlobalTexture("_CamoTexArray", camosArray);
            // Recorded after the array is built from the same list, keeping IDs and slices
            // aligned.
            camosGUIDs = GetGUIDList(camos);

            var overpaintsArray = MakeAtlas(overpaints, "Overpaints");
            Shader.SetGlobalTexture("_OverpaintTexArray", overpaintsArray);
            overpaintGUIDs = GetGUIDList(overpaints);

            // Decal arrays get a negative mip bias, which makes sampling choose sharper mip
            // levels.
            var natDecalArrays = MakeAtlas(natDecals, "NatDecals", -0.3f);
            Shader.SetGlobalTexture("_NatDecalsTexArray", natDecalArrays);
            natGUIDs = GetGUIDList(natDecals);

            var natAirDecalArray = MakeAtlas(natAirDecals, "NatAirDecals", -0.3f);
            Shader.SetGlobalTexture("_NatAirDecalsTexArray", natAirDecalArray);
            natAirGUIDs = GetGUIDList(natAirDecals);

            var regDecalsArray = MakeAtlas(regDecals, "RegDecals", -0.3f);
            Shader.SetGlobalTexture("_RegDecalsTexArray", regDecalsArray);
            regGUIDs = GetGUIDList(regDecals);

            // Tactical decal arrays are published without ID lists, so no index lookup exists for
            // them.
            Shader.SetGlobalTexture("_TacDecalsGeneric", MakeAtlas(tacDecals_Generic, "TacDecals_Generic", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsFRG", MakeAtlas(tacDecals_FRG, "TacDecals_FRG", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsSovRound", MakeAtlas(tacDecals_SovRound, "TacDecals_SovRound", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsSovStencil", MakeAtlas(tacDecals_SovStencil, "TacDecals_SovStencil", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsSovRect", MakeAtlas(tacDecals_SovRect, "TacDecals_SovRect", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsBelgianYellow", MakeAtlas(tacDecals_BelgianYellow, "TacDecals_BelgYellow", -0.3f));
            Shader.SetGlobalTexture("_TacDecalsUS", MakeAtlas(tacDecals_US, "TacDecals_US", -0.3f));
        }

        Texture2DArray MakeAtlas(List<Texture2D> textures, string hintName, float mipMapBias = 0f)
        {
            // The first texture sets width, height, format and mip use for the whole array, so
            // every texture in the list must match it; an empty list throws here.
            var sample = textures[0];
            // Mipmaps are allocated only when the sample has more than one mip level.
            var output = new Texture2DArray(sample.width, sample.height, textures.Count, sample.format, (sample.mipmapCount > 1));
            output.filterMode = FilterMode.Trilinear;
            output.anisoLevel = 12;
            output.mipMapBias = mipMapBias;
            output.name = hintName;
            for (int i = 0; i < textures.Count; i++)
            {
                for (int j = 0; j < textures[i].mipmapCount; j++)
                {
                    // GPU copy of element 0, mip j of source texture i, into slice i, mip j of the
                    // array.
                    Graphics.CopyTexture(textures[i], 0, j, output, i, j);
                }
            }

            return output;
        }

        public int GetCamoIndex(Texture2D camo)
        {
            return GetIndex(camo, camosGUIDs);
        }

        public int GetCamoPatternIndex(Texture2D camo)
        {
            return GetIndex(camo, camoPatternGUIDs);
        }

        public int GetOverpaintIndex(Texture2D ovp)
        {
            return GetIndex(ovp, overpaintGUIDs);
        }

        public int GetNatDecalIndex(Texture2D tex)
        {
            return GetIndex(tex, natGUIDs);
        }

        public int GetNatAirDecalIndex(Texture2D tex)
        {
            return GetIndex(tex, natAirGUIDs);
        }

        public int GetRegDecalIndex(Texture2D tex)
        {
            return GetIndex(tex, regGUIDs);
        }

        //tac decals are done in-shader

        int GetIndex(Texture2D tex, List<int> guidList)
        {
            // Matches by object identity, not content; with duplicate entries the first position
            // wins.
            int guid = tex.GetInstanceID();

            for (int i = 0; i < guidList.Count; i++)
            {
                if (guidList[i] == guid)
                {
                    return i;
                }
            }
            // A missing texture throws instead of returning a sentinel index.
            throw new UnityException($"PlatoonTextureArray Exception: Failed to find a GUID for {tex.name}");
        }

        List<int> GetGUIDList(List<Texture2D> texList)
        {
            // A fresh list on each call, replacing the previous one when MakeAtlases reruns.
            var list = new List<int>();
            for (int i = 0; i < texList.Count; i++)
            {
                list.Add(texList[i].GetInstanceID());
            }

            return list;
        }
    }

}
