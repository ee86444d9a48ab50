/*
 * Shows or hides one figure's pooled model and its part renderers, based on core.shouldRender and
 * global rendering overrides. On destroy it returns the model to the pool. Init connects every
 * part renderer to the platoon's draw controller and calls Update once, so the links must be
 * cached first.
 */
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.Dismounts
{
    public class BoidDrawController : BoidBase
    {
        protected GameObject model;
        protected BoidPartRenderer[] bprs;
        public bool isDrawing;

        public void Init(GameObject model)
        {
            this.model = model;
            this.bprs = model.GetComponentsInChildren<BoidPartRenderer>();
            bprs.ForEach(b => b.SetPermController(platoon.draw));
            this.Update();
        }

        public void OnDestroy()
        {
            if (NullChecks.isNotNull(PoolsManager.active) && NullChecks.isNotNull(this.model))
            {
                bprs.ForEach(b => b.SetPermController(null));
                PoolsManager.ReleaseInstance(this.model);
            }
        }

        public void Update()
        {
            // The figure is hidden during deployment or when either global override is set.
            // forceHide on every part renderer mirrors the result.
            isDrawing = this.core.shouldRender && !RENDERINGOVERRIDES.HIDE_BOIDS && !RENDERINGOVERRIDES.ULTRA_LOW_DEF && !GameQueries.isInDeployment;
            model.SetActiveLazy(isDrawing);
            for (int i = 0; i < bprs.Length; i++)
            {
                bprs[i].forceHide = this.isDrawing == false;
            }
        }
    }
}
