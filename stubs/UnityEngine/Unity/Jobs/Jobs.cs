// Stand-in for Unity.Jobs: job interfaces whose Schedule/ScheduleParallel/Run run the job at once on
// the calling thread, and a JobHandle that is always complete.
using System;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobFor
    {
        void Execute(int index);
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public partial struct JobHandle : IEquatable<JobHandle>
    {
        public bool IsCompleted => true;

        public void Complete() { }

        public static void CompleteAll(ref JobHandle job0, ref JobHandle job1) { }
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;
        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1, JobHandle job2) => default;
        public static JobHandle CombineDependencies(Collections.NativeArray<JobHandle> jobs) => default;
        public static void ScheduleBatchedJobs() { }

        /// <summary>
        /// Every handle equals every other and all hash to 0 here, while Unity compares the
        /// handles' internal job identifiers.
        /// </summary>
        public bool Equals(JobHandle other) => true;
        public override bool Equals(object obj) => obj is JobHandle;
        public override int GetHashCode() => 0;
    }

    public static partial class IJobExtensions
    {
        /// <summary>
        /// Runs Execute at once on the calling thread and ignores dependsOn, where Unity queues the
        /// job for worker threads and returns a handle to wait on.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            jobData.Execute();
            return default;
        }
        public static void Run<T>(this T jobData) where T : struct, IJob => jobData.Execute();
    }

    public static partial class IJobForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, JobHandle dependency) where T : struct, IJobFor
        {
            Run(jobData, arrayLength);
            return default;
        }
        /// <summary>
        /// Runs every index in order on the calling thread, ignoring the batch count and
        /// dependency, where Unity splits the range across workers.
        /// </summary>
        public static JobHandle ScheduleParallel<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependency) where T : struct, IJobFor
        {
            Run(jobData, arrayLength);
            return default;
        }
        public static void Run<T>(this T jobData, int arrayLength) where T : struct, IJobFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
        }
    }

    public static partial class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            Run(jobData, arrayLength);
            return default;
        }
        public static void Run<T>(this T jobData, int arrayLength) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++) jobData.Execute(i);
        }
    }
}

namespace Unity.Jobs.LowLevel.Unsafe
{
    public static partial class JobsUtility
    {
        public static int JobWorkerCount => Environment.ProcessorCount - 1;
        public static bool JobDebuggerEnabled { get; set; }
    }
}
