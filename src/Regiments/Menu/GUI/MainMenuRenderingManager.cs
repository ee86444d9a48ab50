using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{

    /*
     * This class is designed to turn off rendering of the 3d scene
     * (and related post-process objects).
     * 
     * It is here because we don't want the scene to waste GPU resources on the Logo
     * presentation by the logo canvas group (menu root canvas is turned off as we need to wait
     * on scene load and to allow the logo sequence to have no sorting issues).
     */
    public class MainMenuRenderingManager : GlobalBehaviour
    {
        public Camera ThreeDCam;
        public Camera UICam;

        public enum eCameraStates { All, UIOnly, None}


        protected override void Awake()
        {
            base.Awake();

            // Subscribes in Awake, so LogoSequenceManager.active must already be reachable here.
            LogoSequenceManager.active.LogoSequenceFinished += LogoFinishedHandler;
        }

        private void Start()
        {
            // Starts with UI only; the 3D view returns only when the logo sequence ends.
            SwitchTo(eCameraStates.UIOnly);
        }


        


        private void LogoFinishedHandler()
        {
            SwitchTo(eCameraStates.All);
        }


        private void SwitchTo(eCameraStates camState)
        {
            switch(camState)
            {
                case eCameraStates.All:
                    Switch(ThreeDCam, true);
                    Switch(UICam, true);
                    break;

                case eCameraStates.UIOnly:
                    Switch(ThreeDCam, false);
                    Switch(UICam, true);
                    break;

                case eCameraStates.None:
                    Switch(ThreeDCam, false);
                    Switch(UICam, false);
                    break;
            }
        }


        private void Switch(Camera cam, bool state)
        {
            // Switches the whole camera GameObject, so its children are switched with it.
            cam.gameObject.SetActive(state);
        }


        /// <summary>
        /// Doesn't call the base method, unlike the particle presim.
        /// </summary>
        protected override void OnSceneActivated()
        {
            SwitchTo(eCameraStates.UIOnly);
        }

        /// <summary>
        /// Switches the 3D camera back on once the scene unloads.
        /// </summary>
        protected override void OnSceneUnloaded()
        {
            SwitchTo(eCameraStates.All);
        }
    }
}
