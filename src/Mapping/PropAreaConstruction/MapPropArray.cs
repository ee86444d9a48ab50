/*
 * Registers a fixed set of prop instances with StaticDrawManager once per scene setup. SetAssets
 * or SetChunkable store render data and copy the transforms. At scene setup, each DrawData derived
 * from the render data is registered with those transforms and with a factory for a GPUCuller that
 * keeps instances from 0 to maxRenderDist.
 */
using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapPropArray : SceneBehaviour
    {
        [SerializeField] protected List<RenderData> renderDatas;
        [SerializeField] protected Matrix4x4[] allProps;
        [SerializeField] protected float maxRenderDist = 500;
        [SerializeField] protected bool doFrustrumCull = true;
        [SerializeField] protected bool castShadow;
        [SerializeField] protected int layer;
        [SerializeField] protected eCameraMarkers camMarker;
        /// <summary>
        /// Checked only at scene setup, so props flagged this way are registered only when that
        /// setup happens at night.
        /// </summary>
        public bool isNightOnly;

        public override bool IS_UPDATE_RECEIVER => false;
        
        public void SetChunkable(IChunkable chunkable, List<Matrix4x4> props)
        {
            SetAssets(
                chunkable.renderDatas,
                chunkable.castShadow,
                chunkable.layer,
                props,
                chunkable.maxRenderDistance,
                chunkable.doFrustrumCulling);
        }
        
        /// <summary>
        /// Wraps a single RenderData in a list and forwards to the list overload.
        /// </summary>
        public void SetAssets(RenderData renderData, bool castShadow, int layer, List<Matrix4x4> props, float maxRenderDist = 500,
            bool doFrustrumCull = true, eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            SetAssets(renderData.AsList(), castShadow, layer, props, maxRenderDist, doFrustrumCull, camMarker);
        }
        
        public void SetAssets(List<RenderData> renderDatas, bool castShadow, int layer, List<Matrix4x4> props, float maxRenderDist = 500,
            bool doFrustrumCull = true, eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            this.renderDatas = renderDatas;
            this.castShadow = castShadow;
            this.layer = layer;
            this.maxRenderDist = maxRenderDist;

            // Copied into a new array, so the caller may reuse or change the list afterwards.
            this.allProps = new Matrix4x4[props.Count];
            this.camMarker = camMarker;
            this.doFrustrumCull = doFrustrumCull;
            for (int i = 0; i < this.allProps.Length; i++)
            {
                this.allProps[i] = props[i];
            }
        }

        protected override void OnSceneSetUp()
        {
            // Under the low-detail override nothing is registered for the scene.
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
                return;

            if (isNightOnly && GameQueries.isNight == false) 
                return;

            var drawDatas = DrawData.ProcessRenderData(renderDatas, layer, true, castShadow, camMarker);
            for (int i = 0; i < drawDatas.Count; i++)
            {
                var drawData = drawDatas[i];
                var argsData = new ArgsData(drawData.mesh, drawData.subMeshID);
                // argsData is declared inside the loop, so each factory captures the arguments for
                // its own mesh and submesh.
                StaticDrawManager.active.Register(drawData, allProps, () => new GPUCuller(argsData, 0, maxRenderDist, doFrustrumCull));
            }
        }
    }
}
