/*
 * Declares one call that updates visibility for a sensor.
 */
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public interface ISensor
    {
        void UpdateVisibility();
    }
}
