/*
 * Variant of InstancedRenderer whose batch stores per-instance data in icon property arrays.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class WorldUIRenderer : InstancedRenderer
    {
        protected override void RegisterDrawData()
        {
            drawBatch = DrawManager.active.Register(drawData, (() => new IconPropertyItemArray(128)), 0);
            hasDrawBatch = true;
        }
    }
}
