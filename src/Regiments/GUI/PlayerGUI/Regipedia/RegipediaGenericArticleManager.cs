/*
 * Rebuilds a list of Regipedia articles under this transform. It first clears every child, then
 * adds the intro, then adds one article per key in locKeys, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaGenericArticleManager : MonoBehaviour
	{
		#region State

		[SerializeField] private GameObject intro;
		[SerializeField] private GameObject articleTemplate;

		[Space(5)]
		public List<string> locKeys;
		public string prefix = "LS_Regipedia_Article_Mechanics_";
		public string headerPostfix = "_Header";
		public string descPostfix = "_Desc";

		#endregion //State

		private void MakeArticles()
		{
			this.transform.ClearChildrenImmediate();
			Instantiate(intro, this.transform);

			foreach(string key in locKeys)
			{
				GameObject go = Instantiate(articleTemplate, this.transform);
				// Example: key "Morale" gives "LS_Regipedia_Article_Mechanics_Morale_Header" and
				// "LS_Regipedia_Article_Mechanics_Morale_Desc".
				go.GetComponent<RegipediaGenericArticle>().Setup(prefix + key + headerPostfix, prefix + key + descPostfix);
			}
		}
	}
}
