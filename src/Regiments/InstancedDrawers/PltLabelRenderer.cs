/*
 * Draws an instanced label at each transform in its list, all sharing one mpiUpdater.
 * RegisterDrawData binds it to a batch backed by label property arrays. Each pre-draw callback
 * adds one instance per transform unless the renderer is disabled or force-hidden.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class PltLabelRenderer : RendererBase
    {
        public PltLabelMPIUpdater mpiUpdater;

        protected override void Start()
        {
            base.Start();
            // In edit mode the transform check is skipped.
            if (!Application.isPlaying) return;

            // At least one transform is required once playing.
            if (transforms.IsNullOrEmpty()) throw new UnityException($"UPRException: No transforms supplied");
        }

        protected override void RegisterDrawData()
        {
            drawBatch = DrawManager.active.Register(drawData, (() => new PltLabelMaterialPropertyItemArray(128)), 0);
            hasDrawBatch = true;
        }

        protected override void PreDrawUpdateHandler()
        {
            if (!isEnabled || forceHide) return;

            base.PreDrawUpdateHandler();

            for (int i = 0; i < transforms.Count; i++)
            {
                // The current world matrix is read each frame, so labels follow their transforms.
                drawBatch.Add(transforms[i].localToWorldMatrix, mpiUpdater, true);
            }
        }
    }
}
