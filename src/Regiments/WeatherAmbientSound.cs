/*
 * Plays a looping ambient weather clip whose volume depends on both camera height above the
 * terrain and the blend weight set by the owning WeatherData. The AudioSource is created on a
 * child object during the scene's post-setup step. Volume is recalculated every scene update, and
 * the source is paused whenever the volume is zero.
 */
using UnityEngine;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Atmospehrics;

namespace meldefen.Regiments
{
    public class WeatherAmbientSound : SceneBehaviour, IBlendable
    {
        public AudioClip clip;
        AudioSource aSource;

        public float minVolumeHeight = 1500;
        /// <summary>
        /// The heights run backwards: full level at 500 or lower, silent from 1500 up.
        /// </summary>
        public float maxVolumeHeight = 500;
        public float maxVolume = 1f;
        public float minVolume;

        /// <summary>
        /// Set each frame by WeatherData from its blend weight, 0..1.
        /// </summary>
        public float blendValue { get; set; }

        Camera mainCam;

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);

            aSource = MakeSource("AmbWeatherSound_" + clip.name);
            aSource.priority = 1; // very high
            aSource.ignoreListenerPause = true;
            aSource.playOnAwake = false;
            aSource.loop = true;
            aSource.clip = clip;
            aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChAmbientNature;
            aSource.Play();

            UpdateVolume();
        }        

        protected override void SceneUpdate()
        {
            // aSource exists only after OnScenePostSetUp, so updates wait until then.
            if (!isPostSetUpDone)
            {
                return;
            }

            UpdateVolume();

            // Standard performance optimization rules are applied here
            if (aSource.volume > 0)
            {
                aSource.UnPause();
            }
            else
            {
                aSource.Pause();
            }
        }

        void UpdateVolume()
        {            
            // volume depends on the camera height above the terrain
            float dynamicHeight = mainCam.transform.position.y - MapHeightQueries.GetCoarseHeightAt(mainCam.transform.position);
            // Example: a height of 1000 gives 0.5; 500 or lower gives 1; 1500 or higher gives 0.
            float finalVal = Mathf.InverseLerp(minVolumeHeight, maxVolumeHeight, dynamicHeight);

            // Example: height factor 0.5 and blend 0.5 give 0.25, which becomes volume 0.25 with
            // the default range 0..1.
            float blendedFinalVal = blendValue * finalVal;
            aSource.volume = Mathf.Lerp(minVolume, maxVolume, blendedFinalVal);
        }

        // generic method
        protected virtual AudioSource MakeSource(string name)
        {
            // The child starts at this object's position and then follows it as a child.
            GameObject go = new GameObject(name) { transform = { position = transform.position } };
            go.transform.SetParent(transform);
            return go.AddComponent<AudioSource>();
        }
    }    
}
