/*
 * Debug component for Unity's texture mipmap streaming. Awake turns on discarding of unused mips
 * and creates an IMGUI panel. When applyReqMips is set, each Update forces the chosen mip level on
 * every listed texture. When showInfo is set, OnGUI prints global streaming memory figures, then
 * loaded, requested and loading mip levels for each texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    public class DebugStreamingVRAM : MonoBehaviour
    {
        public List<Texture2D> textures;

        private IMGUIDrawer gui;

        public bool showInfo;

        public bool applyReqMips;
        [Range(0, 12)]
        public int requestedMipLevel;

        void Awake()
        {


            // This is a static Texture setting, so it affects every streamed texture, not only
            // those in the list.
            Texture.streamingTextureDiscardUnusedMips = true;

            gui = new IMGUIDrawer(50, 50, 400);

            // Calling Update here applies the requested mip level during Awake instead of waiting
            // for the first frame.
            Update();
        }


        // Update is called once per frame
        void Update()
        {

            if (applyReqMips)
            {

                // The textures list must be assigned, and it must hold no null entries, or this
                // loop throws.
                for (int ii = 0; ii < textures.Count; ii++)
                {
                    // Range limits requestedMipLevel to 0–12 only in the Inspector; a value set
                    // from code is passed on unchecked.
                    textures[ii].requestedMipmapLevel = requestedMipLevel;
                }
            }
        }

        void OnGUI()
        {
            if (showInfo)
            {
                gui.StartPanel();

                gui.DrawString("Total Needed RAM:" + GetMemString(Texture.totalTextureMemory));
                gui.DrawString("Non-Stream RAM:" + GetMemString(Texture.nonStreamingTextureMemory));
                gui.DrawString("");
                // The budget is already in megabytes, so it is formatted directly instead of going
                // through GetMemString.
                gui.DrawString("Budget:" + QualitySettings.streamingMipmapsMemoryBudget.ToString("0.00 MB"));
                gui.DrawString("Target RAM:" + GetMemString(Texture.targetTextureMemory));
                gui.DrawString("Desired RAM:" + GetMemString(Texture.desiredTextureMemory));
                gui.DrawString("Current RAM:" + GetMemString(Texture.currentTextureMemory));
                gui.DrawString("Loading count:" + Texture.streamingTextureLoadingCount.ToString());
                gui.DrawString("");
                gui.DrawString("Texture.streamingTextureDiscardUnusedMips: " + Texture.streamingTextureDiscardUnusedMips.ToString());
                gui.DrawString("");


                for (int ii = 0; ii < textures.Count; ii++)
                {
                    Texture2D tex = textures[ii];

                    gui.DrawString(tex.name + " Loaded Mip: " + tex.loadedMipmapLevel.ToString());
                    gui.DrawString(tex.name + " Requested Mip: " + tex.requestedMipmapLevel.ToString());
                    gui.DrawString(tex.name + " Is loaded: " + tex.IsRequestedMipmapLevelLoaded().ToString());
                    gui.DrawString(tex.name + " Loading Mip: " + tex.loadingMipmapLevel.ToString());
                    gui.DrawString("");
                }
            }
        }

        string GetMemString(ulong val)
        {
            // Converts bytes to megabytes using double division, with one decimal. For example,
            // 5,242,880 / 1024 / 1024 = 5.0, giving "5.0 MB".
            return (val / 1024.0 / 1024.0).ToString("0.0 MB");
        }
    }
}
