/*
 * Scales an object uniformly every frame according to its distance from the camera, mapping that
 * distance through distRange onto a scale taken from scaleRange.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ScaleToCamera : WorldUIModuleBase
    {
        public FloatRange scaleRange = new FloatRange(1, 2);
        public FloatRange distRange = new FloatRange(100, 500);

        protected virtual void Update()
        {
            var dist = Vector3.Distance(transform.position, cameraTransform.position);
            var t = distRange.InverseLerp(dist);
            var scale = scaleRange.Lerp(t);

            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
