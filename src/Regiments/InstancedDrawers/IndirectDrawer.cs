/*
 * Issues an indirect instanced draw for a static batch, using the batch's argument buffer and
 * property block. It draws to the data's own camera when it names one, otherwise to the drawer's
 * default camera.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    public class IndirectDrawer
    {
        public eCameraMarkers drawCamMarker;
        private Bounds bounds;


        public IndirectDrawer(eCameraMarkers drawCamMarker)
        {
            this.drawCamMarker = drawCamMarker;
            // One fixed 10000-unit box at the origin serves as the bounds of every call.
            // Per-instance visibility is left to GPUCuller.
            this.bounds = new Bounds(Vector3.zero, Vector3.one*10000);

        }

        public void Dispose()
        {
        }

        public void Draw(DrawData data, StaticDrawBatch batch)
        {
            DrawPass(data, batch.argsBuffer, batch.mpb);
        }

        private void DrawPass( DrawData data, ComputeBuffer argsBuffer, MaterialPropertyBlock mpb )
        {
            var cam = CameraMarkerManager.GetCamera(data.useSpecificCamMarker ? data.camMarker : drawCamMarker);
            Graphics.DrawMeshInstancedIndirect(data.mesh, data.subMeshID, data.material, bounds, argsBuffer, 0, mpb, data.castMode,
                data.receiveShadow, data.layer, cam);


        }


    }
}
