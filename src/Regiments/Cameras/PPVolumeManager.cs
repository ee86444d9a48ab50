/*
 * Gives scene-wide access to two post-processing volumes assigned in the inspector, one general
 * and one for colour correction; it stores the references and does nothing with them itself.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Cameras
{
    public class PPVolumeManager : MonoBehaviour
    {
        public static PPVolumeManager active
        {
            get
            {
                return ia.instance;
            }
        }

        private static SceneSingletonAccessor<PPVolumeManager> ia = new SceneSingletonAccessor<PPVolumeManager>();

        public PostProcessVolume postProcessVolume;
        public PostProcessVolume colorCorrectionVolume;
    }
}
