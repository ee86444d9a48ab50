/*
 * Skybox picker for edit mode: OnEnable applies skyboxes[curId] outside play mode, and
 * SwitchSkyBox advances curId with wraparound, e.g. index 2 of 3 goes to 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class MapMakingSkybox : MonoBehaviour
    {
        public List<Material> skyboxes;
        public int curId;

        private void OnEnable()
        {
            if (Application.isPlaying)
                return;
            RenderSettings.skybox = skyboxes[curId];
        }

        private void SwitchSkyBox()
        {
            curId = (curId + 1) % skyboxes.Count;
            RenderSettings.skybox = skyboxes[curId];
        }
    }
}
