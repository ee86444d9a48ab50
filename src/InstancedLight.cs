using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class InstancedLight : SceneBehaviour
    {
        public bool scaleLightRadius;
        public bool isNightOnly;
        protected Light light;
        protected Camera mainCam;
        private bool isCamInsideVolume;
        private bool isEnabled;
        public override bool IS_UPDATE_RECEIVER
        {
            get { return false; }
        }
        protected float range
        {
            get
            {
                Vector3 lossyScale = base.transform.lossyScale;
                float meanScale = (lossyScale.x + lossyScale.y + lossyScale.z) / 3f;
                float radius = (scaleLightRadius ? (light.range * meanScale) : light.range);
                return radius * 2f;
            }
        }
        protected float intensity
        {
            get { return Mathf.Pow(light.intensity, 2.2f); }
        }
        protected Color color
        {
            get
            {
                return new Color(
                    Mathf.Pow(light.color.r, 2.2f),
                    Mathf.Pow(light.color.g, 2.2f),
                    Mathf.Pow(light.color.b, 2.2f),
                    light.color.a
                );
            }
        }

        protected override void Awake()
        {
            base.Awake();
            light = GetComponent<Light>();
            light.enabled = false;
            if (light.cullingMask == -1)
            {
                light.cullingMask = ~GLOBALS.LAYER_WATER_BIT_MASK;
            }
            else
            {
                light.cullingMask |= ~GLOBALS.LAYER_WATER_BIT_MASK;
            }
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            if (isNightOnly && !GameQueries.isNight)
            {
                return;
            }
            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false);
            LightDrawManager.active.PreDrawUpdateRequested += PreDrawUpdateHandler;
        }

        private void OnEnable()
        {
            isEnabled = true;
            if (!_isSetUpDone)
            {
                return;
            }
            if (isNightOnly && !GameQueries.isNight)
            {
                return;
            }
            LightDrawManager.active.PreDrawUpdateRequested += PreDrawUpdateHandler;
        }

        private void OnDisable()
        {
            isEnabled = false;
            light.enabled = false;
            if (isNightOnly && !GameQueries.isNight)
            {
                return;
            }
            LightDrawManager.active.PreDrawUpdateRequested -= PreDrawUpdateHandler;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (NullChecks.IsNotNull(LightDrawManager.active))
            {
                OnDisable();
            }
        }

        protected void PreDrawUpdateHandler()
        {
            if (!isEnabled)
            {
                return;
            }
            if (light.intensity <= 0.001f || light.range <= 0.001f)
            {
                return;
            }
            if (isNightOnly && !GameQueries.isNight)
            {
                return;
            }
            isCamInsideVolume =
                mainCam.transform.position.DistTo(base.transform.position) <= range * 1.2f;
            if (isCamInsideVolume)
            {
                light.enabled = true;
            }
            else
            {
                light.enabled = false;
                LightDrawManager.active.AddLightData(GetTRS(), GetColorData());
            }
        }

        public Matrix4x4 GetTRS()
        {
            return Matrix4x4.TRS(base.transform.position, Quaternion.identity, Vector3.one * range);
        }

        public Vector4 GetColorData()
        {
            float invRangeSqr = 1f / (light.range * light.range);
            Color color = this.color * intensity;
            return new Vector4(color.r, color.g, color.b, invRangeSqr);
        }
    }
}
