/*
 * Renders by camera distance after the manual and global overrides, comparing the distance to the
 * main camera with cameraDistanceLimit widened by transitionDistance on each side.
 */
using UnityEngine;

namespace meldefen.Regiments {
    public class Presentation : PresentationBase {

        protected enum ProximityState {
            Close,
            Transition,
            Far
        }

        protected override bool RenderingCheck() {
            if (RENDERINGOVERRIDES.DISABLE_ALL_PRESENTATIONS)
                return false;

            if (manualOverride != eManualOverride.None)
                return ManualOverrideCheck();

            return DoDistanceCheck();
        }

        protected virtual bool DoDistanceCheck() {
            var prox = GetCurrentProximity();

            if (prox == ProximityState.Close && displayBeforeLimit)
                return true;

            // The Transition band counts as not close, so displayAfterLimit governs it.
            if (prox != ProximityState.Close && displayAfterLimit)
                return true;

            return false;
        }

        protected virtual ProximityState GetCurrentProximity() {
            var distance = Vector3.Distance(thisTransform.position, camTransform.position);

            // With the defaults 500 and 25, under 475 is Close, over 525 is Far, and 475 to 525
            // inclusive is Transition.
            var lowerLimit = cameraDistanceLimit - transitionDistance;
            if (distance < lowerLimit)
                return ProximityState.Close;

            var upperLimit = cameraDistanceLimit + transitionDistance;
            if (distance > upperLimit)
                return ProximityState.Far;

            return ProximityState.Transition;
        }
    }
}
