/*
 * Debug panel, toggled by F2 on key release, showing the custom time scale to two decimals with a
 * slider from 0.05 to 8.
 */
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class TimeScaleUserAction : DebugUserAction
	{
		protected override void Start()
		{
			base.Start();
			this.gui = new IMGUIDrawer(300f, 100f, 300f);
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyUp(KeyCode.F2))
			{
				this.showInfo = !this.showInfo;
			}
		}

		private void OnGUI()
		{
			if (!this.showInfo)
			{
				return;
			}
			this.gui.StartPanel();
			float customTimeScale = TimeScaleController.active.customTimeScale;
			this.gui.DrawString("Time Dilation factor:" + customTimeScale.ToString("0.00"), false, true);
			float previousTimeScale = customTimeScale;
			this.gui.DrawSlider(ref customTimeScale, 0.05f, 8f);
			// Writes back only when the slider moved, so the controller's value is not reassigned
			// on calls where the panel changed nothing.
			if (previousTimeScale != customTimeScale)
			{
				TimeScaleController.active.customTimeScale = customTimeScale;
			}
			this.gui.FinalizePanel();
		}

		private IMGUIDrawer gui;

		private bool showInfo;
	}
}
