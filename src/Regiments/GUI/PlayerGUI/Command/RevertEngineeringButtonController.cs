/*
 * This button is visible and usable only during deployment. It undoes placed engineering: a click
 * first drops the current input context, then reverts obstacle building and platoon-site
 * placement.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class RevertEngineeringButtonController : CommandButtonController
	{
		public override bool IsValid()
		{
			if (!IsVisible()) return false;
			return true;
		}

		public override bool IsVisible()
		{
			return InputStateController.active.isInDeployment;
		}

		protected override void Update()
        {
            base.Update();            
            // The context icon is switched off every frame after the base update, so it never
            // shows even though IsInContext always returns true.
            contextIcon.enabled = false;
		    UpdateButtonState();
		}

	    public void OnClick()
	    {
	        InputStateController.active.RemoveCurrentContext();
	        BuildObstacleUserAction.active.Revert();
	        PltSiteManager.active.Revert();
        }

        protected override bool IsInContext()
        {
            return true;
        }
    }
}
