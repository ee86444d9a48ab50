/*
 * Declares what a chunkable prop exposes: a distribution name, render data, a visual size, and
 * render settings for shadows, layer, maximum distance, frustum culling and reaction parameters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public interface IChunkable
    {
        string distribName { get; }
        List<RenderData> renderDatas { get; }
        /// <summary>
        /// Visual size used for propsampler distribution.
        /// </summary>
        Vector3 visualSize { get; }
        bool castShadow { get; }
        int layer { get; }
        float maxRenderDistance { get; }
        bool doFrustrumCulling { get; }
        PropReactionParameters propReactionParams { get; }
    }
}
