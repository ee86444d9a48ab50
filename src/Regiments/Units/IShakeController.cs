/*
 * Adds shake, either with a direction and an amount or with an amount alone.
 */
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public interface IShakeController
    {
        void AddShake(Vector3 dir, float value);
        void AddShake(float value);
    }
}
