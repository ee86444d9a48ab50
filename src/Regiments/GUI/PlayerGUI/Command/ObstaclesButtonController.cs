/*
 * The obstacle button is visible and usable only during deployment while the active player has
 * more than zero engineering points. Its price label follows the same visibility.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class ObstaclesButtonController : CommandButtonController
	{
		public GameObject priceGO;

		public override bool IsValid()
		{
			if (!IsVisible()) return false;
			return true;
		}

		public override bool IsVisible()
		{
			return InputStateController.active.isInDeployment
			       && GameQueries.activePlayer.engPoints.currentEPs > 0;
		}

		/// <summary>
		/// Refreshes the button state every frame after the base update, and shows or hides priceGO
		/// using the same test as IsVisible.
		/// </summary>
		protected override void Update()
		{
			base.Update();
			UpdateButtonState();

			var visible = IsVisible();
			priceGO.SetActiveLazy(visible);
		}

		protected override bool IsInContext()
		{
			return BuildObstacleUserAction.active.hasContext;
		}
	}
}
