/*
 * Applies debug terrain damage at the cursor's terrain position once debug actions are allowed. M
 * runs the full map-damage call with the inspector radius and damage. N runs a trample that puts
 * the damage in the second MapDamageValues slot and sets every other value to zero.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class ApplyMapDamageUserAction : DebugUserAction
	{
		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.M))
			{
				Debug.Log("Map damage applied");
				this.ApplyMapDamage();
			}
			if (Input.GetKeyDown(KeyCode.N))
			{
				Debug.Log("Trample applied");
				this.ApplyTrample();
			}
		}

		private void ApplyTrample()
		{
			MapDamageData data = new MapDamageData(new MapDamageValues(0f, damage, 0f, 0f), radius, false, false, false, false);
			MapDamageManager.active.ApplyMapDamage(CursorData.active.terrainPosition, data, false);
		}

		private void ApplyMapDamage()
		{
			MapDamageManager.active.ApplyMapDamage(CursorData.active.terrainPosition, radius, damage, true, true, true);
		}

		[Range(0f, 100f)]
		public float radius;

		[Range(0f, 20f)]
		public float damage;
	}
}
