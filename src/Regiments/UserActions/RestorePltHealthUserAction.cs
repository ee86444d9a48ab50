/*
 * On Home, restores the first selected platoon's health using val01, a 0–1 inspector value
 * defaulting to 1, if debug actions are allowed and the selection is not empty.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class RestorePltHealthUserAction : DebugUserAction
	{
		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Home) && GameQueries.activePlayer.selection.list.Count > 0)
			{
				Platoons.PlatoonCore plt = GameQueries.activePlayer.selection.list[0];
				if (NullChecks.IsNotNull(plt))
				{
					plt.health.RestoreHealth01(this.val01, true);
				}
			}
		}

		[Range(0f, 1f)]
		public float val01 = 1f;
	}
}
