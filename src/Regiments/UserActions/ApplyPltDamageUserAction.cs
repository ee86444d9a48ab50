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
				// Falls back to the reference-only selection when nothing is selected.
				PlatoonCore platoonCore = player.selection.list.FirstOrDefault<PlatoonCore>();
				if (NullChecks.isNull(platoonCore))
				{
					platoonCore = player.refOnlySelection;
				}
				if (NullChecks.isNull(platoonCore))
				{
					return;
				}
				// Shift routes the damage to dismounts instead of platoon health.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					platoonCore.dismounts.ReceiveDamage_DEBUG(this.damage);
					return;
				}
				platoonCore.health.ApplyDamage_DEBUG(this.damage);
			}
		}

		[Range(0f, 20f)]
		public float damage = 10f;
	}
}
