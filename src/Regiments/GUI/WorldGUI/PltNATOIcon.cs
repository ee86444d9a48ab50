/*
 * Chooses a platoon's symbol sprites on enable. These are the type icon, two modifier icons, the
 * unidentified icon and an ally or enemy allegiance marker, judged against the active player's
 * side. An identification-change handler swaps between two states: the full symbol with its
 * modifiers, and the unidentified icon with the modifiers hidden. OnEnable also calls that handler
 * once itself, and OnDisable removes it from the platoon's handler list.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using meldefen.Regiments.Platoons;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltNATOIcon 	: WorldUIModulePlatoonLinked
	{
		private Sprite idSprite;
		private Sprite unidSprite;
		private Sprite mod1Sprite;
		private Sprite mod2Sprite;

		public Image icon;
		public Image modifier1;
		public Image modifier2;
		public Image allegiance;

		protected override void OnEnable() {
			base.OnEnable();

			var plat = this.platoon;
			idSprite = PlatoonIcons.active.GetByType(plat.displayType);
			mod1Sprite = PlatoonIcons.active.GetByModifier(plat.displayModifier1);
			mod2Sprite = PlatoonIcons.active.GetByModifier(plat.displayModifier2);
			unidSprite = PlatoonIcons.active.unidentifiedIcon;

			plat.status.identifiedStatus.IdentChangedHandlers.Add( IdentChangeHandler );

			// The player's own platoons hide the allegiance marker. Other platoons get the ally
			// sprite when on the active player's side, otherwise the enemy sprite.
			if (plat.isPlayerPlatoon) {
				allegiance.gameObject.SetActive(false);
			} else if (plat.side == GameQueries.activePlayer.side) {
				allegiance.sprite = PlatoonIcons.active.allyAllegiance;
			} else {
				allegiance.sprite = PlatoonIcons.active.enemyAllegiance;
			}

			// Sets the starting icon from the current identification, as the handler only hears
			// later changes; same-side platoons show the full icon either way.
			IdentChangeHandler(plat.status.identifiedStatus.ident);
		}

		void OnDisable() {
			// The platoon getter re-resolves from the parent, so a platoon that no longer resolves
			// skips the removal.
			if( NullChecks.isNotNull(platoon) ) {
				platoon.status.identifiedStatus.IdentChangedHandlers.Remove( IdentChangeHandler );
			}
		}

		void IdentChangeHandler(eIdentification newIdent) {
			// Example: an enemy platoon at None shows the unidentified icon. Any other
			// identification, or being on the player's side, shows the full symbol.
			if (platoon.side == GameQueries.activePlayer.side || newIdent != eIdentification.None) {
				icon.sprite = idSprite;
				SetModifiers();
			} else {
				icon.sprite = unidSprite;
				ClearModifiers();
			}
		}

		/// <summary>
		/// A modifier with no sprite has its image hidden, not left blank.
		/// </summary>
		private void SetModifiers() {
			if (mod1Sprite == null) {
				modifier1.gameObject.SetActive(false);
			} else {
				modifier1.gameObject.SetActive(true);
				modifier1.sprite = mod1Sprite;
			}

			if (mod2Sprite == null) {
				modifier2.gameObject.SetActive(false);
			} else {
				modifier2.gameObject.SetActive(true);
				modifier2.sprite = mod2Sprite;
			}
		}

		private void ClearModifiers() {
			modifier1.gameObject.SetActive(false);
			modifier2.gameObject.SetActive(false);
		}
	}
}
