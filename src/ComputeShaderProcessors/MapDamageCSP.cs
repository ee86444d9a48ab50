/*
 * Keeps a map-sized damage texture on the GPU and updates it with two compute kernels: one stamps
 * circular damage events and one fades transient effects over time. Both kernels read previousRT
 * and write currentRT. After every dispatch currentRT is copied back into previousRT, so the next
 * dispatch starts from the latest state. currentRT is published once as the global shader texture
 * _MapDamage_CURRENT, and the same object is kept until ReleaseResources frees both textures.
 */
using meldefen.Math3d;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.ComputeShaderProcessors
{
    public class MapDamageCSP : CSMapwideProcessor
    {
        public RenderTexture renderTexture
        {
            get
            {
                return currentRT;
            }
        }

        protected ComputeShader computeShader;
        protected RenderTexture previousRT;
        protected RenderTexture currentRT;

        protected KernelData dmgKernel;
        protected KernelData transientsKernel;

        private int eventPointID;
        private int eventRadiusID;
        private int eventValsID;
        private int useFlatValueID;
        private int prevID;
        private int targetID;
        private int disturbFadeValID;
        private int trampleFadeValID;

        public MapDamageCSP(ComputeShader computeShader, int metersPerPixel)
        {
            // metersPerPixel must be set before the textures are made, since resolutionX and
            // resolutionY derive from it. For example, a 2000 m wide play area at 10 m per pixel
            // gives 200 pixels.
            this.metersPerPixel = metersPerPixel;
            this.computeShader = computeShader;
            this.previousRT = MakeRenderTexture(resolutionX, resolutionY, false);
            this.currentRT = MakeRenderTexture(resolutionX, resolutionY, true);
            this.dmgKernel = new KernelData(this.computeShader, "AddDamage");
            this.transientsKernel = new KernelData(this.computeShader, "UpdateTransients");

            Shader.SetGlobalTexture("_MapDamage_CURRENT", this.currentRT);

            // Property IDs are looked up once here so each dispatch avoids string lookups.
            eventPointID = Shader.PropertyToID("eventPoint");
            eventRadiusID = Shader.PropertyToID("eventRadius");
            eventValsID = Shader.PropertyToID("eventValues");
            useFlatValueID = Shader.PropertyToID("useFlatValue");
            prevID = Shader.PropertyToID("PreviousRT");
            targetID = Shader.PropertyToID("TargetRT");
            disturbFadeValID = Shader.PropertyToID("disturbFadeVal");
            trampleFadeValID = Shader.PropertyToID("trampleFadeVal");
        }

        public void ApplyMapDamage(Vector3 position, float radius, MapDamageValues values, bool useFlatValue = false)
        {
            computeShader.SetTexture(dmgKernel.handle, prevID, previousRT);
            computeShader.SetTexture(dmgKernel.handle, targetID, currentRT);
            // The event position and radius are converted from world meters to pixels; a 25 m
            // radius at 10 m per pixel becomes 2.5 pixels.
            computeShader.SetVector(eventPointID, this.ToTextureSpace(position));
            computeShader.SetFloat(eventRadiusID, distanceToTextureSpace(radius));
            computeShader.SetBool(useFlatValueID, useFlatValue);
            computeShader.SetVector(eventValsID, values.GetVector());
            // Group counts are the resolution divided by the kernel's thread-group size; 200
            // pixels with 8 threads per group gives 25 groups.
            computeShader.Dispatch(dmgKernel.handle, resolutionX / dmgKernel.threads.x, resolutionY / dmgKernel.threads.y, dmgKernel.threads.z);
            Graphics.CopyTexture(currentRT, previousRT);
        }

        /// <summary>
        /// Combat damage effects do not blur out. So calling this updates the disturbance and trample effects.
        /// </summary>
        public void UpdateDisturbance(float disturbFadeSpeed, float trampleFadeSpeed)
        {
            computeShader.SetTexture(transientsKernel.handle, prevID, previousRT);
            computeShader.SetTexture(transientsKernel.handle, targetID, currentRT);
            // Fade amounts are multiplied by Time.deltaTime so the speeds are per second; 0.5 per
            // second at 0.02 s per frame gives 0.01 per call.
            computeShader.SetFloat(disturbFadeValID, disturbFadeSpeed * Time.deltaTime);
            computeShader.SetFloat(trampleFadeValID, trampleFadeSpeed * Time.deltaTime);
            computeShader.Dispatch(transientsKernel.handle, resolutionX / transientsKernel.threads.x, resolutionY / transientsKernel.threads.y, transientsKernel.threads.z);
            Graphics.CopyTexture(currentRT, previousRT);
        } 

        public override void ReleaseResources()
        {
            if (previousRT != null) { previousRT.Release(); }
            if (currentRT != null) { currentRT.Release(); }
        }

        public void OnGUI()
        {
            if (this.currentRT == null) return;
            int xpos2 = Screen.width / 2;
            int ypos2 = Screen.height / 2;
            int sz = 256;
            // Draws a 256-pixel square preview of the current texture centered on the screen,
            // scaled to fit without alpha blending.
            GUI.DrawTexture(new Rect(xpos2 - sz / 2, ypos2 - sz / 2, sz, sz), this.currentRT, ScaleMode.ScaleToFit, false);
        }
    }
}
