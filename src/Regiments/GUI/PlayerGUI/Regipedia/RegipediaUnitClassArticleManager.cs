/*
 * Rebuilds the unit-class article list under this object. Existing children are removed
 * immediately, the intro is placed first, and then one article is added per datum entry in list
 * order, each set up from its locKey and icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaUnitClassArticleManager : MonoBehaviour {

		[SerializeField] GameObject intro;
		[SerializeField] GameObject articleTemplate;

		[Serializable]
		public class ClassArticleData {
			public Sprite typeIcon;
			public string locKey = "Armored";
		}

		[Space(5)]
		public List<ClassArticleData> datum;

		void MakeArticles() {

			transform.ClearChildrenImmediate();

			Instantiate(intro, transform);

			foreach(ClassArticleData data in datum) {
				Instantiate(articleTemplate, transform).GetComponent<RegipediaUnitClassArticle>().Setup(data.locKey, data.typeIcon);
			}
		}
	}
}
