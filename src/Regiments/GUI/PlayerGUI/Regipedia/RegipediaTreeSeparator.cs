/*
 * Non-interactive labelled row of the Regipedia tree. It has a coloured gradient background, an
 * optional icon and an optional shadow icon. Its height is always its own row, whatever children
 * it has.
 */
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaTreeSeparator : RegipediaTreeItem
	{
		#region Components / References

		[SerializeField] private L10NTextReplacer locTR;
		[SerializeField] private Image bkgGradient;

		[Space(5)]
		[SerializeField] private GameObject iconGO;
		[SerializeField] private Image icon;

		[Space(5)]
		[SerializeField] private GameObject iconShadowGO;
		[SerializeField] private Image iconShadow;

		#endregion //Components / References

		#region State

		//Transient

		#endregion //State

		#region Extra / Properties

		#endregion //Extra / Properties

		protected override void Awake()
		{
			base.Awake();
			iconGO.SetActiveLazy(false);
		}
		protected override void UpdateElementHeight()
		{
			// Ignores children, so the separator keeps its own row height.
			element.minHeight = rectHeight;
		}

		/// <summary>
		/// The icon and the shadow icon are each shown or hidden on their own, depending on whether
		/// a sprite was passed.
		/// </summary>
		public void Setup(string[] locIDs, Color color, Sprite sprite = null, Sprite shadowSprite = null)
		{
			locTR.SetID(locIDs);
			bkgGradient.color = color;

			if(sprite == null)
			{
				iconGO.SetActiveLazy(false);
			}
			else
			{
				iconGO.SetActiveLazy(true);
				icon.sprite = sprite;
			}

			if(shadowSprite == null)
			{
				iconShadowGO.SetActiveLazy(false);
			}
			else
			{
				iconShadowGO.SetActiveLazy(true);
				iconShadow.sprite = shadowSprite;
			}
		}
	}
}
