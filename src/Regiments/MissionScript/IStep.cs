/*
 * Declares an activation call and a destruction hook for a step.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public interface IStep
    {
        void Activate();
        void OnDestroy();
    }
}
