// Stand-in for DeepSky Haze's context item: one set of air, haze and fog settings, kept as values.
using System;
using UnityEngine;

namespace DeepSky.Haze
{
    [Serializable]
    public partial class DS_HazeContextItem
    {
        public float m_AirScatteringScale = 1f;
        public Color m_AirScatteringTint = Color.white;
        public float m_AirDensityHeightFalloff = 0.001f;
        public float m_HazeScatteringScale = 1f;
        public float m_HazeScatteringDirection = 0.8f;
        public float m_HazeDensityHeightFalloff = 0.003f;
        public float m_FogOpacity = 1f;
        public float m_FogStartDistance;
        public float m_FogDensityHeightFalloff = 0.001f;
        public float m_FogExtinctionScale = 1f;
        public Color m_FogAmbientColour = Color.white;
        public Color m_FogLightColour = Color.white;
    }
}
