/*
 * When debug actions are allowed, turns the commander debug info panel off at Start; each frame it
 * only runs the base update.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.DebugInfo;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class ToggleCmdrDebugInfoUserAction : DebugUserAction
	{
		protected override void Start()
		{
			base.Start();
			if (!isAllowed)
			{
				return;
			}
			CommanderDebugInfoPanel.active.SetState(false);
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
		}
	}
}
