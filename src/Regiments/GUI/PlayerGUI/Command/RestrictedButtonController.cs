/*
 * Base class for buttons that stay hidden unless the base visibility test passes and at least one
 * selected platoon satisfies the subclass's IsValidPlatoon.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public abstract class RestrictedButtonController : CommandButtonController
	{
		protected abstract bool IsValidPlatoon(PlatoonCore plt);

		public override bool IsVisible()
		{
			if (!base.IsVisible()) return false;
			return HasValidPlatoon();
		}

		/// <summary>
		/// Returns true at the first valid platoon it finds; an empty selection returns false.
		/// </summary>
		protected virtual bool HasValidPlatoon()
		{
			var selection = GameQueries.activePlayer.selection;
			for (var i = 0; i < selection.Count; i++)
			{
				var plt = selection.list[i];
				if (IsValidPlatoon(plt)) return true;
			}

			return false;
		}
	}
}
