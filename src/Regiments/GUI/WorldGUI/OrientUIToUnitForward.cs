/*
 * Rotates a UI element every frame by its unit's yaw, added to the rotation the element had in
 * Start.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class OrientUIToUnitForward : WorldUIModuleUnitLinked
    {
        Vector3 originalEulers;
        protected override void Start()
        {
            base.Start();
            // Captured once, so the unit's yaw is added to the starting angles instead of piling
            // up frame after frame.
            originalEulers = rectTransform.eulerAngles;
        }

        protected virtual void Update()
        {
            var eulers = unit.rotation._Y().eulerAngles;
            rectTransform.eulerAngles = originalEulers + eulers;
        }
    }
}
