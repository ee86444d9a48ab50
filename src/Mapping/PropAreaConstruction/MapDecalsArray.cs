/*
 * Component that stores decal render data, a layer, a camera marker, distance and culling options,
 * and its own copy of the decal transforms. All of these are set through SetAssets and serialized
 * with the scene.
 */
using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapDecalsArray : SceneBehaviour
    {
        [SerializeField] protected List<RenderData> renderDatas;
        [SerializeField] protected Matrix4x4[] allProps;
        [SerializeField] protected float maxRenderDist = 500;
        [SerializeField] protected bool doFrustrumCull = true;
        [SerializeField] protected int layer;
        [SerializeField] protected eCameraMarkers camMarker;
        
        public override bool IS_UPDATE_RECEIVER => false;
        
        /// <summary>
        /// Single-entry form that wraps the render data in a list. Decals default to a 1500 draw
        /// distance, three times the 500 used by the prop arrays.
        /// </summary>
        public void SetAssets(RenderData renderData, int layer, List<Matrix4x4> props, float maxRenderDist = 1500,
            bool doFrustrumCull = true, eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            SetAssets(renderData.AsList(), layer, props, maxRenderDist, doFrustrumCull, camMarker);
        }
        
        public void SetAssets(List<RenderData> renderDatas, int layer, List<Matrix4x4> props, float maxRenderDist = 1500,
            bool doFrustrumCull = true, eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            this.renderDatas = renderDatas;
            this.layer = layer;
            this.maxRenderDist = maxRenderDist;

            // A fresh array sized to the list, so later changes to the caller's list do not reach
            // the stored transforms.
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
            if (RENDERINGOVERRIDES.ULTRA_LOW_DEF) return;
        }
    }
}
