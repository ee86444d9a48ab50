using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    [ExecuteInEditMode]
    public class BoidPartRenderer : UnitPartRenderer
    {
        protected override void RegisterDrawData()
        {
            drawBatch = DrawManager.active.Register(
                drawData,
                () => new BoidMaterialPropertyItemArray(),
                0
            );
            hasDrawBatch = true;
        }
    }
}
