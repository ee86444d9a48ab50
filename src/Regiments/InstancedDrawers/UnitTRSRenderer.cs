/*
 * Draws one instanced copy of a mesh per unit of a platoon. The constructor registers a draw batch
 * and a pre-draw callback with DrawManager. Each callback, while allowUpdates is true, asks the
 * delegates for each unit's matrix and optional MPI updater and adds one instance per unit. The
 * callback is unregistered when the owning PlatoonUtilityDrawer raises Destroyed.
 */
using System;
using UnityEngine;

using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.InstancedDrawers
{
    public class UnitTRSRenderer
    {
        public bool allowUpdates { get; set; }
        protected DrawData drawData;
        protected DrawBatch drawBatch;

        protected PlatoonCore platoon;
        protected Func<UnitCore, Matrix4x4> TRSGetter;
        protected Func<UnitCore, IMPIUpdater> mpiGetter;

        protected int FAId_1;

        public UnitTRSRenderer(PlatoonUtilityDrawer utilDrawer, PlatoonCore platoon, DrawData drawData, Func<UnitCore, IMPIUpdater> mpiGetter, Func<UnitCore, Matrix4x4> TRSGetter)
        {
            utilDrawer.Destroyed += DestroyedHandler;
            this.platoon = platoon;
            // Required; a null delegate throws ArgumentNullException.
            this.TRSGetter = TRSGetter ?? throw new ArgumentNullException("TRSGetter");
            // Optional; a null delegate means instances carry no per-instance data.
            this.mpiGetter = mpiGetter;
            this.drawData = drawData;
            drawBatch = DrawManager.active.Register(this.drawData, (() => new UnitMaterialPropertyItemArray(128)), 0);
            DrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
        }

        void DestroyedHandler()
        {
            // Removes only the pre-draw callback added in the constructor.
            DrawManager.active.UnregisterPDU(FAId_1);
        }

        void PreDrawUpdateHandler()
        {
            if (!allowUpdates)
                return;

            // Walks the first unitCount entries of the platoon's unit list, so unitCount must not
            // exceed the list size.
            for (int i = 0; i < platoon.unitCount; i++)
            {
                var u = platoon.units[i];
                var trs = TRSGetter.Invoke(u);
                var mpi = mpiGetter?.Invoke(u);
                // The third argument tells the batch whether an updater was returned for this
                // unit.
                drawBatch.Add(trs, mpi, mpi != null);
            }
        }
    }
}
