/*
 * Issues procedural instanced draws of one mesh and material, and an optional motion-vector pass
 * for them. Draw checks the mesh and material, then draws through Graphics with fixed large bounds
 * on the camera picked by marker. DrawMotionPass instead records into a reused command buffer that
 * renders into the motion-vector target, with the camera's previous and unjittered view-projection
 * matrices set on the property block. Dispose releases that command buffer.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    public class InstancedDrawer
    {
        public eCameraMarkers drawCamMarker;
        CommandBuffer motionVectorsPass;

        Bounds bounds;

        public InstancedDrawer(eCameraMarkers drawCamMarker)
        {
            this.drawCamMarker = drawCamMarker;

            // A 10,000-unit box around the origin; positions come from GPU buffers, so Unity
            // cannot derive bounds, and this box keeps the draw from being culled.
            bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
            motionVectorsPass = new CommandBuffer();
            motionVectorsPass.name = "Motion Vector Pass";
        }

        public void Dispose()
        {
            if (motionVectorsPass.isNotNull()) {
                motionVectorsPass.Release();
            }
        }

        public void Draw(DrawData data, DrawBatch batch) => Draw(data, batch.drawCount, batch.mpb);

        public void Draw(DrawData data, int drawCount, MaterialPropertyBlock mpb)
        {
            ValidateData(data);
            DrawPass(data, drawCount, mpb);
        }

        public void DrawMotionPass(DrawData data, DrawBatch batch) => DrawMotionPass(data, batch.drawCount, batch.mpb);

        public void DrawMotionPass(DrawData data, int drawCount, MaterialPropertyBlock mpb) => MotionPass(data, drawCount, mpb);

        void ValidateData(DrawData data)
        {
            if (data.mesh == null) {

                throw new UnityException("DrawMeshInstanced Exception: Mesh can not be null");
            }
            if (data.material == null) {

                throw new UnityException("DrawMeshInstanced Exception: Material can not be null");
            }
        }

        void DrawPass(DrawData data, int count, MaterialPropertyBlock mpb)
        {

            if (count == 0) {

                return;
            }

            // A submesh index past the mesh's submesh count skips the draw quietly instead of
            // throwing.
            if (data.subMeshID >= data.mesh.subMeshCount) {

                return;
            }

            // The drawer's own camera marker applies unless the data asks for a specific one.
            var cam = CameraMarkerManager.GetCamera(data.useSpecificCamMarker ? data.camMarker : drawCamMarker);

            Graphics.DrawMeshInstancedProcedural(data.mesh, data.subMeshID, data.material, bounds, count, mpb, data.castMode, data.receiveShadow, data.layer, cam);
        }

        void MotionPass(DrawData data, int count, MaterialPropertyBlock mpb)
        {

            if (count == 0) {

                return;
            }

            if (RENDERINGOVERRIDES.DISABLE_MOTION_VECTORS) {

                return;
            }

            // The motion pass runs only when TAA is forced by the override or turned on in video
            // settings.
            if (!RENDERINGOVERRIDES.FORCE_TAA && !SettingsManager.active.videoSettings.hasTAA) {

                return;
            }

            if (data.subMeshID >= data.mesh.subMeshCount) {

                return;
            }

            var actualCam = CameraMarkerManager.GetCamera(data.useSpecificCamMarker ? data.camMarker : drawCamMarker, true);

            if (actualCam == null) {

                return;
            }

            // The pre-jitter projection, converted with the render-to-texture flag, times the view
            // matrix gives this frame's view-projection without TAA jitter; the shader pairs it
            // with _PreviousVP to work out per-pixel motion.
            var nonJitteredVP = GL.GetGPUProjectionMatrix(CTAA_PC.active.preJitterMatrix, true) * actualCam.worldToCameraMatrix;

            mpb.SetMatrix("_PreviousVP", actualCam.previousViewProjectionMatrix);

            mpb.SetMatrix("_NonJitteredVP", nonJitteredVP);

            // The command buffer is reused on every call, so earlier commands must be cleared
            // before recording.
            motionVectorsPass.Clear();
            motionVectorsPass.SetRenderTarget(BuiltinRenderTextureType.MotionVectors, BuiltinRenderTextureType.CameraTarget);

            // Draws with shader pass 0 into the motion-vector texture against the camera's depth,
            // then runs the buffer immediately.
            motionVectorsPass.DrawMeshInstancedProcedural(data.mesh, data.subMeshID, data.material, 0, count, mpb);

            Graphics.ExecuteCommandBuffer(motionVectorsPass);
        }
    }
}
