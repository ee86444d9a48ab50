/*
 * Debug damage for one platoon: on Delete it targets the first selected platoon, or the player's
 * reference-only selection when nothing is selected, and does nothing if both are null.
 */
using System;
using System.Linq;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class ApplyPltDamageUserAction : DebugUserAction
	{
		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Delete))
			{
				PlatoonCore plt = player.selection.list.FirstOrDefault<PlatoonCore>();
				if (NullChecks.isNull(plt))
				{
					plt = player.refOnlySelection;
				}
				if (NullChecks.isNull(plt))
				{
					return;
				}
				// Holding either Shift key sends the damage to the dismounts instead of to platoon
				// health.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					plt.dismounts.ReceiveDamage_DEBUG(this.damage);
					return;
				}
				plt.health.ApplyDamage_DEBUG(this.damage);
			}
		}

		[Range(0f, 20f)]
		public float damage = 10f;
	}
}
