/*
 * Rotates a UI element every frame to point along its platoon's forward direction in the
 * horizontal plane.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class OrientUIToPltForward : WorldUIModulePlatoonLinked
    {
        protected virtual void Update()
        {
            var eulers = WPUtils.LookRotation(platoon.forwardXZ).eulerAngles;
            rectTransform.eulerAngles = eulers;
        }
    }
}
