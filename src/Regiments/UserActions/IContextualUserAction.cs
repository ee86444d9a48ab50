/*
 * Declares enter and exit condition checks, plus hooks for gaining and losing context.
 */
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public interface IContextualUserAction
    {
        bool SatisfiesEnterCondition();
        bool SatisfiesExitCondition();

        void OnReceivedContext();
        void OnLostContext();
    }
}
