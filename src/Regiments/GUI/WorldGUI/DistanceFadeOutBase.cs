/*
 * Derives an alpha from the distance between this object and the camera, which subclasses apply to
 * their own visuals.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class DistanceFadeOutBase : WorldUIModuleBase
    {
        public FloatRange alphaRange = new(0, 1);
        public FloatRange distRange = new(0, 500);
        public float extraMult = 1;
        public float maxAlpha = 1;
        public float alpha { get; protected set; } 

        protected virtual void Update()
        {
            alpha = Mathf.Min(maxAlpha, GetAlpha());
        }

        protected virtual float GetAlpha()
        {
            var d = GetDistanceT();
            // distRange turns the distance into a position within that range, alphaRange maps that
            // position to an alpha, and extraMult scales it; Update then caps the result at
            // maxAlpha.
            return alphaRange.Lerp(d) * extraMult;
        }

        protected virtual float GetDistanceT()
        {
            var d = Vector3.Distance(thisTransform.position, cameraTransform.position);
            return distRange.InverseLerp(d);
        }
    }
}
