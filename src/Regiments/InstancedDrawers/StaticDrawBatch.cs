/*
 * Keeps a growing set of fixed instance matrices on the GPU and passes them to a GPUCuller,
 * binding the culler's visible-instance buffer to the property block for drawing. Each Add grows
 * the CPU array, rebuilds the properties buffer at the new total size, uploads every matrix and
 * hands the buffer to the culler.
 */
#nullable enable
using System.Collections.Generic;


using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;

using UnityEngine;
using UnityEngine.Jobs;

namespace meldefen.Regiments.InstancedDrawers
{
    public class StaticDrawBatch
    {
        protected Matrix4x4[] TRSes;
        protected ComputeBuffer propertiesBuffer;
        public GPUCuller culler;

        /// <summary>
        /// 64 bytes, one Matrix4x4 of 16 floats.
        /// </summary>
        public const int Stride = 64;

        readonly int propID = Shader.PropertyToID("_MeshProperties");

        public MaterialPropertyBlock mpb { get; protected set; }
        public ComputeBuffer argsBuffer => culler.argsBuffer;
        protected int curLength => TRSes?.Length ?? 0;

        public StaticDrawBatch(IList<Matrix4x4> trses, GPUCuller culler)
        {
            this.culler = culler;
            mpb = new MaterialPropertyBlock();

            Add(trses);
        }

        public void Release()
        {
            propertiesBuffer?.Release();
            propertiesBuffer = null;
            culler?.Release();
        }

        public void Add(IList<Matrix4x4> trses)
        {
            var startingLen = curLength;
            var enddingLen = curLength + trses.Count;

            if (TRSes == null) {

                TRSes = new Matrix4x4[enddingLen];
            } else {

                TRSes = TRSes.GetExpanded(enddingLen);
            }

            propertiesBuffer?.Release();
            // The buffer is rebuilt at full size on each Add, so earlier matrices upload again
            // with the new ones; e.g. adding 100 then 50 gives a 150-element buffer filled from
            // TRSes.
            propertiesBuffer = new ComputeBuffer(enddingLen, Stride);

            for (int i = 0; i < trses.Count; ++i) {

                TRSes[startingLen + i] = trses[i];
            }

            propertiesBuffer.SetData(TRSes, 0, 0, enddingLen);

            culler.SetProps(propertiesBuffer, enddingLen);
            // Rebinding picks up the visible-instance buffer the culler holds after SetProps.
            mpb.SetBuffer(propID, culler.visPropBuffer);
        }
    }
}
