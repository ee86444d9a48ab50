/*
 * Tracks whether the cursor is shown or hidden and switches it through CursorController, without
 * the debug-action check. Releasing Escape forces the visible mode, and the configurable hotkey
 * flips between the two modes. Scene setup only records Visible and does not call Show.
 */
using meldefen.Regiments.GUI;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class ToggleCursorUserAction : UserAction
	{
		public static ToggleCursorUserAction active
		{
			get
			{
				return ToggleCursorUserAction.ia.instance;
			}
		}

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			this.currentMode = ToggleCursorUserAction.eCursorToggleModes.Visible;
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				this.ApplyMode(ToggleCursorUserAction.eCursorToggleModes.Visible);
				// Returning here ignores a toggle hotkey released in the same frame as Escape.
				return;
			}
			if (Input.GetKeyUp(SettingsManager.active.controlsSettings.Hotkey_ToggleCursor))
			{
				this.ToggleCursor();
			}
		}

		private void ToggleCursor()
		{
			// Example: in Visible the hotkey applies Hidden and calls Hide, and the next press
			// applies Visible again; any other mode value is left as it is.
			switch (this.currentMode)
			{
			case ToggleCursorUserAction.eCursorToggleModes.Hidden:
				this.ApplyMode(ToggleCursorUserAction.eCursorToggleModes.Visible);
				return;
			case ToggleCursorUserAction.eCursorToggleModes.Visible:
				this.ApplyMode(ToggleCursorUserAction.eCursorToggleModes.Hidden);
				return;
			default:
				return;
			}
		}

		public void ApplyMode(ToggleCursorUserAction.eCursorToggleModes mode)
		{
			switch (mode)
			{
			case ToggleCursorUserAction.eCursorToggleModes.Hidden:
				CursorController.active.Hide();
				break;
			case ToggleCursorUserAction.eCursorToggleModes.Visible:
				CursorController.active.Show();
				break;
			}
			this.currentMode = mode;
		}

		private static SceneSingletonAccessor<ToggleCursorUserAction> ia = new SceneSingletonAccessor<ToggleCursorUserAction>(false);

		private ToggleCursorUserAction.eCursorToggleModes currentMode;

		public enum eCursorToggleModes
		{
			Hidden,
			Visible
		}
	}
}
