using meldefen.DebugVisualization;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
    /// <summary>
    /// Main loop of <see cref="RoachAI"/>.
    /// </summary>
    public interface ILoopStep
    {
        void OnUpdate();
        void OnDrawGizmos();
        void OnAbort();
        /// <summary>
        /// Raised when the step ends so the loop can go on to the next one.
        /// </summary>
        event System.Action StepFinished;
    }
}
