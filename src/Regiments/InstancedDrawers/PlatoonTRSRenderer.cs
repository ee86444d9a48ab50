/*
 * Draws one instanced copy of a mesh for a whole platoon. The constructor registers a draw batch
 * and a pre-draw callback with DrawManager. Each callback, while allowUpdates is true, asks the
 * TRS delegate for a matrix and the optional MPI delegate for instance data and adds one instance.
 * When the owning PlatoonUtilityDrawer raises Destroyed, the callback is unregistered.
 * allowUpdates starts false, so nothing is drawn until the owner turns it on.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.InstancedDrawers
{
    public class PlatoonTRSRenderer
    {
        public bool allowUpdates { get; set; }
        protected DrawData drawData;
        protected DrawBatch drawBatch;

        protected PlatoonCore platoon;
        /// <summary>
        /// Required; the constructor throws ArgumentNullException when it is null.
        /// </summary>
        protected Func<Matrix4x4> TRSGetter;
        /// <summary>
        /// Optional; may be null, and then instances are added without per-instance data.
        /// </summary>
        protected Func<IMPIUpdater> mpiGetter;

        /// <summary>
        /// Id returned by RegisterPDU, kept so the same callback can be removed later.
        /// </summary>
        protected int FAId_1;

        public PlatoonTRSRenderer(PlatoonUtilityDrawer utilDrawer, PlatoonCore platoon, DrawData drawData, Func<IMPIUpdater> mpiGetter, Func<Matrix4x4> TRSGetter)
        {
            utilDrawer.Destroyed += DestroyedHandler;
            this.platoon = platoon;
            this.TRSGetter = TRSGetter ?? throw new ArgumentNullException("TRSGetter");
            this.mpiGetter = mpiGetter;
            this.drawData = drawData;
            drawBatch = DrawManager.active.Register(this.drawData, (() => new PlatoonMaterialPropertyItemArray(128)), 0);
            DrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
        }

        void DestroyedHandler()
        {
            // Removes only the pre-draw callback registered in the constructor.
            DrawManager.active.UnregisterPDU(FAId_1);
        }

        void PreDrawUpdateHandler()
        {
            if (!allowUpdates)
                return;

            var trs = TRSGetter.Invoke();
            var mpi = mpiGetter?.Invoke();
            // The third argument tells the batch whether an updater was supplied.
            drawBatch.Add(trs, mpi, mpi != null);
        }
    }
}
