using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    /// <summary>
    /// A loop is a single part of a roach's think-act loop.
    /// 
    /// One loop is related to a specific part of the roach's logic -
    /// for example, setting its navagent destination, or posting a report to its col,
    /// or fulfilling one of its jobs.
    /// </summary>
    public interface IRoachLoop
    {
        /// <summary>
        /// OnStart, OnUpdate, OnCompletion and OnDestroy are the lifecycle hooks a loop receives.
        /// </summary>
        void OnStart();
        void OnUpdate();
        void OnDestroy();
        void OnCompletion();

        /// <summary>
        /// IsSuitable and isComplete are separate checks: one decides whether this loop should run,
        /// the other whether it has finished.
        /// </summary>
        bool IsSuitable();
        bool isComplete { get; }

        void OnDrawGizmos();
        string debugName { get; }
    }
}
