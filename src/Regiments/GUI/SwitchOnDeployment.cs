/*
 * Shows or hides goToSwitch on every scene update, according to the current input state and the
 * flag for that state.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class SwitchOnDeployment : SceneBehaviour
    {
        // Fields
        public GameObject goToSwitch;
        
        // Methods
        public bool allowOnNormal = true;
        public bool allowOnDeployment;
        
        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            // Input states other than Deployment and Normal leave the object as it is.
            switch(InputStateController.active.state)
            {
                case InputStateController.eInputState.Deployment:
                    goToSwitch.SetActiveLazy(allowOnDeployment);
                    break;
                case InputStateController.eInputState.Normal:
                    goToSwitch.SetActiveLazy(allowOnNormal);
                    break;
            }
        }
    }
}
