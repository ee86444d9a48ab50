// Stand-in for UnityEngine.Jobs: TransformAccessArray (a list of transforms shared by copies),
// TransformAccess (reads and writes go straight to the Transform) and IJobParallelForTransform,
// whose Schedule runs Execute at once for each live transform.
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace UnityEngine.Jobs
{
    public partial struct TransformAccess
    {
        readonly Transform m_Transform;

        internal TransformAccess(Transform transform) { m_Transform = transform; }

        public bool isValid => m_Transform != null;
        public Vector3 position { get => m_Transform.position; set => m_Transform.position = value; }
        public Quaternion rotation { get => m_Transform.rotation; set => m_Transform.rotation = value; }
        public Vector3 localPosition { get => m_Transform.localPosition; set => m_Transform.localPosition = value; }
        public Quaternion localRotation { get => m_Transform.localRotation; set => m_Transform.localRotation = value; }
        public Vector3 localScale { get => m_Transform.localScale; set => m_Transform.localScale = value; }
        public Matrix4x4 localToWorldMatrix => m_Transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => m_Transform.worldToLocalMatrix;
    }

    public partial struct TransformAccessArray : IDisposable
    {
        List<Transform> m_Transforms;

        public TransformAccessArray(int capacity, int desiredJobCount = -1) { m_Transforms = new List<Transform>(capacity); }
        public TransformAccessArray(Transform[] transforms, int desiredJobCount = -1) { m_Transforms = new List<Transform>(transforms); }

        public bool isCreated => m_Transforms != null;
        public int length => m_Transforms.Count;
        public int capacity { get => m_Transforms.Capacity; set => m_Transforms.Capacity = value; }

        public Transform this[int index] { get => m_Transforms[index]; set => m_Transforms[index] = value; }

        public void Add(Transform transform) => m_Transforms.Add(transform);
        public void RemoveAtSwapBack(int index)
        {
            int last = m_Transforms.Count - 1;
            m_Transforms[index] = m_Transforms[last];
            m_Transforms.RemoveAt(last);
        }
        public void SetTransforms(Transform[] transforms)
        {
            m_Transforms.Clear();
            m_Transforms.AddRange(transforms);
        }
        /// <summary>
        /// Clears only this copy's field, so other copies still hold the list, while in Unity
        /// disposing frees the array for every copy.
        /// </summary>
        public void Dispose() { m_Transforms = null; }

        internal void Run(Action<int, TransformAccess> execute)
        {
            for (int i = 0; i < m_Transforms.Count; i++)
                if (m_Transforms[i] != null) execute(i, new TransformAccess(m_Transforms[i]));
        }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static partial class IJobParallelForTransformExtensions
    {
        /// <summary>
        /// Runs Execute for each live transform in index order on the calling thread and ignores
        /// dependsOn, where Unity spreads the work over worker threads by transform hierarchy.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            transforms.Run(jobData.Execute);
            return default;
        }
        public static JobHandle ScheduleReadOnly<T>(this T jobData, TransformAccessArray transforms, int batchSize, JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            transforms.Run(jobData.Execute);
            return default;
        }
        public static void RunReadOnly<T>(this T jobData, TransformAccessArray transforms) where T : struct, IJobParallelForTransform
            => transforms.Run(jobData.Execute);
    }
}
