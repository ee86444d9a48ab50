/*
 * Declares a mission that exposes a target position and the distance to it.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.AI
{
    public interface IMoveTargetAIMission
    {
        Vector3 targetPos { get; }
        float distToTargetPos { get; }
    }
}
