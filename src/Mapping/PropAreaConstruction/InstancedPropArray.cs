/*
 * Feeds a set of prop transforms into DrawManager batches every frame. SetAssets and SetChunkable
 * store render data and copy the matrices. OnEnable registers a pre-draw callback and a clear
 * callback with DrawManager and keeps their ids for OnDisable. On the first pre-draw update, and
 * again after DrawManager clears its records, the batches are registered from the render data.
 * Each pre-draw update re-adds every stored matrix to every batch.
 */
using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class InstancedPropArray : SceneBehaviour
    {
        [SerializeField] protected List<RenderData> renderDatas;
        [SerializeField] protected List<DrawBatch> drawBatches;
        [SerializeField] protected Matrix4x4[] allProps;
        /// <summary>
        /// Loops stop at this count rather than at allProps.Length.
        /// </summary>
        [SerializeField] protected int actualPropCount;
        [SerializeField] protected float maxRenderDist = 500;
        [SerializeField] protected bool doFrustrumCull = true;
        [SerializeField] protected bool castShadow;
        [SerializeField] protected int layer;
        [SerializeField] protected eCameraMarkers camMarker;

        protected bool isEnabled;
        /// <summary>
        /// Ids returned by RegisterPDU and RegisterClear, needed to unregister the same callbacks.
        /// </summary>
        protected int FAId_1;
        protected int FAId_2;
        
        public override bool IS_UPDATE_RECEIVER => false;

        /// <summary>
        /// Takes render data, shadow, layer, distance and culling from the chunkable. The camera
        /// marker falls back to Main.
        /// </summary>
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
            
            this.camMarker = camMarker;
            this.doFrustrumCull = doFrustrumCull;

            SetTRSes(props);
        }

        public void SetTRSes(List<Matrix4x4> props)
        {
            actualPropCount = props.Count;
            // Only existing batches are resized. Batches created later come from
            // RegisterDrawDatas.
            if (drawBatches.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < drawBatches.Count; i++)
                    drawBatches[i].EnsureSize(actualPropCount);
            }

            if (allProps == null)
                allProps = new Matrix4x4[actualPropCount];
            else
                allProps = allProps.LazyExpand(actualPropCount);
            
            for (int i = 0; i < actualPropCount; i++)
            {
                allProps[i] = props[i];
            }
        }

        private void OnEnable()
        {
            isEnabled = true;
            
            DrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
            DrawManager.active.RegisterClear(RecordsClearedHandler, out FAId_2);
        }

        private void OnDisable()
        {
            isEnabled = false;
            
            DrawManager.active.UnregisterPDU(FAId_1);
            DrawManager.active.UnregisterClear(FAId_2);
        }

        protected virtual void RecordsClearedHandler()
        {
            // Clearing the list makes the next PreDrawUpdateHandler call RegisterDrawDatas again.
            drawBatches = null;
            DrawManager.active.UnregisterClear(FAId_2);
        }

        private void RegisterDrawDatas()
        {
            drawBatches = new List<DrawBatch>();
            // One DrawData per entry the render data produces, and each is registered as its own
            // batch.
            var drawDatas = DrawData.ProcessRenderData(renderDatas, layer, true, castShadow, camMarker);
            for (int i = 0; i < drawDatas.Count; i++)
            {
                var drawData = drawDatas[i];
                var args = new ArgsData(drawData.mesh, drawData.subMeshID);
                var drawBatch = DrawManager.active.Register(drawData);
                drawBatches.Add(drawBatch);
            }
        }

        protected void PreDrawUpdateHandler()
        {
            // The global low-detail override skips adding instances for this frame.
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF)
                return;
            
            if (isEnabled == false)
                return;
            
            if (drawBatches.IsNullOrEmpty())
                RegisterDrawDatas();

            // Each batch gets every prop, so the work per frame is batches times props. For
            // example, 2 batches and 100 props mean 200 Add calls.
            for (int d = 0; d < drawBatches.Count; d++)
            {
                for (int i = 0; i < actualPropCount; i++)
                    drawBatches[d].Add(allProps[i]);
            }
        }
    }
}
