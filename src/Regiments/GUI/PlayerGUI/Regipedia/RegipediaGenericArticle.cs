/*
 * Shows one Regipedia article by pointing its header and body text replacers at the two
 * localization IDs passed to Setup.
 */
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaGenericArticle : MonoBehaviour
	{
		#region Components / References

		public L10NTextReplacer header;
		public L10NTextReplacer text;

		#endregion //Components / References

		public void Setup(string headerLoc, string descLoc)
		{
			header.SetID(headerLoc);
			text.SetID(descLoc);
		}
	}
}
