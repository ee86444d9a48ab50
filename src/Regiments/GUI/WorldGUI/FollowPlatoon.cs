/*
 * Keeps a world UI element trailing its platoon's position, snapping to it when enabled and easing
 * toward it every frame after that.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class FollowPlatoon : WorldUIModulePlatoonLinked
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            thisTransform.position = platoon.GetPosition();
            Update();
        }

        void Update()
        {
            var plPos = platoon.GetPosition();
            // Each frame closes a share of the gap equal to 5 times the frame time, so the element
            // lags behind a moving platoon and then settles on it.
            thisTransform.position = Vector3.Lerp(thisTransform.position, plPos, Time.unscaledDeltaTime * 5);
        }
    }
}
