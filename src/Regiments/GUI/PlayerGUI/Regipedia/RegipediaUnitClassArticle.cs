/*
 * Fills one unit-class article. Both text IDs are built from locKey, so "Armored" gives
 * LS_Regipedia_Article_Classes_Armored_Header and LS_Regipedia_Article_Classes_Armored_Desc, and
 * the icon is set from typeSprite.
 */
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaUnitClassArticle : MonoBehaviour {

		public L10NTextReplacer header;
		public L10NTextReplacer text;
		public Image icon;

		public void Setup(string locKey, Sprite typeSprite) {
			header.SetID("LS_Regipedia_Article_Classes_" + locKey + "_Header");
			text.SetID("LS_Regipedia_Article_Classes_" + locKey + "_Desc");
			icon.sprite = typeSprite;
		}
	}
}
