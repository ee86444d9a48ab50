/*
 * Fills one platoon-label article. The header and description IDs are fixed prefixes plus locKey,
 * and the index label shows the number as text.
 */
using meldefen.Localization;
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaPlatoonLabelArticle : MonoBehaviour
	{
		#region Components / References

		public L10NTextReplacer header;
		public L10NTextReplacer text;

		public TextMeshProUGUI index;

		#endregion //Components / References

		public void Setup(string locKey, int index)
		{
			// Example: locKey "Name" gives header ID
			// "LS_Regipedia_Article_PlatoonLabel_Element_Name".
			header.SetID("LS_Regipedia_Article_PlatoonLabel_Element_" + locKey);
			text.SetID("LS_Regipedia_Article_PlatoonLabel_ElementDesc_" + locKey);
			this.index.text = index.ToString();
		}
	}
}
