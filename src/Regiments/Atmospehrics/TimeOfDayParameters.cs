/*
 * Asset describing one time-of-day phase, with its sun angle, light and ambient settings, cloud
 * shadow clamp bounds and how many seconds it lasts.
 */
using UnityEngine;

namespace meldefen.Regiments.Atmospehrics
{
    [CreateAssetMenu(menuName = "SceneRendering/TimeOfDayParameters")]
    public class TimeOfDayParameters : ScriptableObject
    {
        [Range(0, 90)]
        public float SunElevation;
        public Color LightColor;
        public float LightIntensity;
        public Color AmbientColor;
        public float AmbientIntensity;
        public Vector2 cloudShadowIntensityClamp; // x - low, y - high
        public float lengthInSeconds;
    }
}
