/*
 * Rebuilds the platoon-label article list under this transform. It clears every child, adds the
 * intro, then adds one article per entry in datum, passing that entry's key and index.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaPlatoonLabelArticleManager : MonoBehaviour
	{
		#region State

		[SerializeField] private GameObject intro;
		[SerializeField] private GameObject articleTemplate;

		[Serializable]
		public class PltLabelElementData
		{
			public string locKey = "Name";
			public int index = 1;
		}

		[Space(5)]
		public List<PltLabelElementData> datum;

		#endregion //State

		private void MakeArticles()
		{
			this.transform.ClearChildrenImmediate();
			Instantiate(intro, this.transform);

			foreach(PltLabelElementData data in datum)
			{
				GameObject go = Instantiate(articleTemplate, this.transform);
				go.GetComponent<RegipediaPlatoonLabelArticle>().Setup(data.locKey, data.index);
			}
		}
	}
}
