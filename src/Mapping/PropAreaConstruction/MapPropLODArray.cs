/*
 * Registers each LOD level of a prop set with StaticDrawManager as its own distance band over the
 * same transforms. SetMatrices stores the matrices and levels. The object subscribes to
 * MapLoadingController.SceneSetUp in Awake. When that event fires, it turns every level's draw
 * range into a culling band and passes the band to the batch's material properties for
 * crossfading. Levels must be listed nearest first, since each band starts from the previous
 * level's range.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.SceneManagement;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class MapPropLODArray : SerializedMonoBehaviour
    {
        /// <summary>
        /// Unity skips this field and Odin serializes it, which allows the interface-typed
        /// chunkable inside each level.
        /// </summary>
        [NonSerialized][OdinSerialize] protected List<MapPropLODLevel> lodLevels;
        [SerializeField] protected bool doFrustrumCull = true;
        [SerializeField] protected int layer;
        [SerializeField] protected Matrix4x4[] allProps;
        private const float fadeDist = 25;

        public void SetMatrices(LODPropParameters lodParameters, List<Matrix4x4> props)
        {
            SetMatrices(lodParameters.lodLevels, props, lodParameters.layer, lodParameters.doFrustumCull);
        }

        public void SetMatrices(List<MapPropLODLevel> lodLevels, List<Matrix4x4> props, int layer, bool doFrustrumCull = true)
        {
            this.layer = layer;
            this.lodLevels = lodLevels;
            this.allProps = new Matrix4x4[props.Count];
            this.doFrustrumCull = doFrustrumCull;
            for (int i = 0; i < this.allProps.Length; i++)
            {
                this.allProps[i] = props[i];
            }
        }
        
        protected virtual void Awake()
        {
            MapLoadingController.SceneSetUp += OnSceneSetUp;
        }

        protected virtual void OnDestroy()
        {
            MapLoadingController.SceneSetUp -= OnSceneSetUp;
        }
        
        protected void OnSceneSetUp()
        {
            for (int i = 0; i < lodLevels.Count; i++)
            {
                // Neighbouring bands overlap by twice fadeDist. Example with a multiplier of 1 and
                // ranges 50 and 150: level 0 covers 0 to 75, and level 1 covers 25 to 175.
                var minDist = i == 0 ? 0 : lodLevels[i - 1].drawRange * RENDERINGOVERRIDES.PROP_LOD_MULT - fadeDist;
                var maxDist = lodLevels[i].drawRange * RENDERINGOVERRIDES.PROP_LOD_MULT + fadeDist;
                // Keeps the band start non-negative when a previous range times the multiplier is
                // under fadeDist.
                minDist = Mathf.Max(minDist, 0);
                var chunkable = lodLevels[i].chunkable;

                if (chunkable == null)
                    throw new UnityException("Chunkable is null on " + gameObject.name);
                
                // Shadows are always cast for LOD props, and the main camera marker is used.
                var drawDatas = DrawData.ProcessRenderData(chunkable.renderDatas, layer, true, true, camMarker: eCameraMarkers.Main);
                for (int d = 0; d < drawDatas.Count; d++)
                {
                    var drawData = drawDatas[d];
                    var argsData = new ArgsData(drawData.mesh, drawData.subMeshID);
                    // minDist and maxDist are declared inside the level loop, so each factory
                    // captures its own band.
                    var batch = StaticDrawManager.active.Register(drawData, allProps, () => new GPUCuller(argsData, minDist, maxDist, doFrustrumCull));
                    batch.mpb.SetFloat("_LODFadeStart", minDist); //cant set this as indirect baked const - which is strange
                    batch.mpb.SetFloat("_LODFadeEnd", maxDist);
                    batch.mpb.SetFloat("_LODFadeDistance", fadeDist);
                }
            }
        }

        private void HighlightPositions()
        {
            for (int i = 0; i < allProps.Length; i++)
            {
                Visualizer.primitives(eVisType.DDraw).Point(allProps[i], Color.green);
            }
        }
    }
    
    [Serializable]
    public class MapPropLODLevel
    {
        public IChunkable chunkable;
        public float drawRange;

        public MapPropLODLevel(IChunkable chunkable, float drawRange)
        {
            this.chunkable = chunkable ?? throw new ArgumentNullException(nameof(chunkable));
            // The multiplier is applied during band setup, so the unscaled range is stored here.
            this.drawRange = drawRange;
        }
    }
}
