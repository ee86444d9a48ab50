/*
 * Scales an object uniformly by its signed distance to the camera plane rather than to the
 * camera's position, so items at the same depth get the same size anywhere on screen. It can also
 * multiply the scale by the icons size game setting.
 */
using meldefen.Regiments.Cameras;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ScaleToCameraPlane : WorldUIModuleBase
    {
        public FloatRange scaleRange = new FloatRange(1, 2);
        public FloatRange distRange = new FloatRange(100, 500);
        public bool useIconSizeSetting = false;

        protected SettingsManager settingsMan;
        protected bool isSetManCached = false;

        protected override void Start()
        {
            base.Start();
            // Running Update once from Start sizes the object right away, instead of waiting for
            // the first Update.
            Update();
        }

        protected virtual void Update()
        {
            var dist = CameraControlManager.cameraPlane.GetDistanceToPoint(transform.position);
            var t = distRange.InverseLerp(dist);
            var scale = scaleRange.Lerp(t);

            // When the cached flag is false the settings manager is fetched from
            // SettingsManager.active, and its icons size setting multiplies the distance-based
            // scale.
            if (useIconSizeSetting)
            {
                if (!isSetManCached)
                {
                    settingsMan = SettingsManager.active;
                }

                scale *= settingsMan.gameSettings.IconsSize;
            }

            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
