/*
 * Shows the encyclopedia's tree and the article for the selected leaf. The tree parser builds the
 * items, and UpdateHierarchy then hooks each leaf's Selected event and each header's Expanded
 * event to handlers here. Selecting a leaf clears the previous article and marks the leaf. It then
 * instantiates a copy of the leaf's display object into either the unit panel or the general panel
 * and broadcasts ActivatedInTreeView to it. The fade group's start events drive opening and
 * closing: both reset to no selection, and fading in also re-enables the listed objects, builds
 * atlases and shows the default article.
 */
using meldefen.Fadeables;
using meldefen.Regiments.InstancedDrawers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaTreeView : MonoBehaviour {

		/// <summary>
		/// Exposes the instance held by the SingletonAccessor as active; RegipediaUnitManager
		/// reaches the view through it to trigger a rebuild.
		/// </summary>
		public static RegipediaTreeView active => ia.instance; static SingletonAccessor<RegipediaTreeView> ia = new SingletonAccessor<RegipediaTreeView>(false);

		[SerializeField] RegipediaTreeStructureParser treeParser;
		[SerializeField] IndependentFadeableCanvasGroup treeViewIfcg;
		/// <summary>
		/// Kept paired with treeViewIfcg: the hotkey passes the negated flag to ForceSwitch and
		/// then flips the flag.
		/// </summary>
		protected bool isCGHidden;

		[Space(5)]
		[SerializeField] Transform displayPanel;
		[SerializeField] IndependentFadeableCanvasGroup displayPanelifcg;
		[SerializeField] Transform unitDisplayPanel;

		[Space(5)]
		[SerializeField] FadeGroup fadeGroup;

		[SerializeField] GameObject defaultArticle;

		[Header("Will be disabled on fadeout for perf reasons")]
		[Space(5)]
		[SerializeField] List<GameObject> disableOnFadeOut;

		RegipediaTreeLeaf displayedLeaf = null;

		public bool IsRegipediaVisible => fadeGroup.isVisible;

		List<RegipediaTreeLeaf> allLeaves;
		GameObject displayedObject;

		public event Action RegipediaFadingIn;
		public event Action RegipediaFadingOut;

		void Start() {

			fadeGroup.FadeInStarted += FadeInHandler;
			fadeGroup.FadeOutStarted += FadeOutHandler;

			isCGHidden = false;
		}

        protected void Update() {
			// The hotkey is ignored while GameQueries.isInScene is true or before the settings
			// finish initialising, because the key binding is read from those settings.
			if(GameQueries.isInScene) return;
			if(!SettingsManager.active.isInit) return;

			if(Input.GetKeyDown(SettingsManager.active.controlsSettings.Hotkey_ToggleGUI)) {
				treeViewIfcg.ForceSwitch(!isCGHidden);
				isCGHidden = !isCGHidden;
			}
        }

        void FadeInHandler() {
			disableOnFadeOut.ForEach(go => go.SetActive(true));

			PlatoonTextureArrayManager.active.MakeAtlases();
			HideAll();
			defaultArticle.SetActive(true);

			isCGHidden = false;
			treeViewIfcg.ForceSwitch(true);

			RegipediaFadingIn?.Invoke();
		}

		void FadeOutHandler() {
			disableOnFadeOut.ForEach(go => go.SetActive(false));

			HideAll();

			RegipediaFadingOut?.Invoke();
		}

		void HideAll() {
			defaultArticle.SetActive(false);
			
			// allLeaves stays null until UpdateHierarchy has run, hence the null-conditional call.
			allLeaves?.ForEach(l => l.SetSelected(false));

			// displayedObject is destroyed only when a leaf is recorded as displayed, so the two
			// must be set together, as LeafSelectedHandler does at its end.
			if (displayedLeaf != null) {
				Destroy(displayedObject);
				displayedLeaf = null;
			}
		}

		//call on treeParser.UpdateHierarchy
		public void UpdateHierarchy() {
			// The parser must run first: it replaces allLeaves and allHeaders with new lists of
			// new items, and only those items receive the handlers below.
			treeParser.UpdateHierarchy();

			//subscribe to events

			treeParser.allLeaves.ForEach((l) => l.Selected += LeafSelectedHandler);
			treeParser.allHeaders.ForEach(h => h.Expanded += HeaderExpandedHandler);

			allLeaves = treeParser.allLeaves;
		}

		public void DisplayLeaf(string extraID) {

			//find leaf with id

			RegipediaTreeLeaf leaf = allLeaves.Find(l => l.extraID == extraID);

			LeafSelectedHandler(leaf);

		}

		void HeaderExpandedHandler(RegipediaTreeHeader header) {
			// Expanding any header deselects every leaf but leaves the displayed article in place.
			allLeaves.ForEach(l => l.SetSelected(false));
		}

		void LeafSelectedHandler(RegipediaTreeLeaf selectedItem) {

			HideAll();
			selectedItem.SetSelected(true);

			//if this has a unit display, configure the desired display box

			if(selectedItem.useUnitDisplay) {
				displayPanel.gameObject.SetActive(false);
				unitDisplayPanel.gameObject.SetActive(true);

				// The article is a copy of displayObject parented under the panel, and HideAll
				// destroys it on the next selection or fade.
				displayedObject = Instantiate(selectedItem.displayObject, unitDisplayPanel);
			} else {

				displayPanel.gameObject.SetActive(true);
				// The panel is forced off first so that it can fade in after a short delay once
				// the new article exists.
				displayPanelifcg.ForceSwitch(false);
				unitDisplayPanel.gameObject.SetActive(false);

				displayedObject = Instantiate(selectedItem.displayObject, displayPanel);

				displayPanelifcg.FadeIn_Delayed(0.15f, 0.15f);
			}

			//broadcast to refresh, if any

			displayedObject.BroadcastMessage("ActivatedInTreeView", SendMessageOptions.DontRequireReceiver);

			//refresh active state to make awake event fire

			displayedObject.SetActive(false);
			displayedObject.SetActive(true);

			displayedLeaf = selectedItem;
		}
	}
}
