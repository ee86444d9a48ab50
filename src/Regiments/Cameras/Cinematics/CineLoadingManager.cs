/*
 * Global singleton that builds a debug menu with one button per CineDebugLoader child and relays
 * the cine-scene-loaded event. Setup runs once, on the first Update in which debug actions are
 * allowed. Each button's ButtonRecord holds its loader index and calls Load on click. A loader
 * calls OnCineSceneLoaded when its scenario is ready, which raises CineSceneLoaded for listeners
 * such as path movers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class CineLoadingManager : GlobalBehaviour
	{
		public static CineLoadingManager active
		{
			get
			{
				return CineLoadingManager.ia.instance;
			}
		}

		public event Action CineSceneLoaded;

		private void Start()
		{
			// Removes any children already under the layout before buttons are added.
			this.layout.ClearChildren();
		}

		private void Update()
		{
			this.buttons = new List<CineLoadingManager.ButtonRecord>();
			if (!this.isSetup && GLOBALOVERRIDES.AreDebugActionsAllowed)
			{
				this.Setup();
			}
		}

		private void Setup()
		{
			this.isSetup = true;
			// Only active child loaders are found, and their order fixes the index each button
			// loads.
			this.loaders = base.transform.GetComponentsInChildren<CineDebugLoader>(false).ToList<CineDebugLoader>();
			for (int i = 0; i < this.loaders.Count; i++)
			{
				GameObject buttonObject = UnityEngine.Object.Instantiate<GameObject>(this.buttonTemplate, this.layout);
				Button button = buttonObject.GetComponent<Button>();
				// The loader's hint string is passed as the localization ID of the button text.
				button.GetComponentInChildren<L10NTextReplacer>().SetID(new string[]
				{
					this.loaders[i].hint
				});
				CineLoadingManager.ButtonRecord record = new CineLoadingManager.ButtonRecord(i, button, this);
				this.buttons.Add(record);
			}
		}

		public void OnCineSceneLoaded()
		{
			// The event is copied to a local before the null check; with no subscribers nothing
			// happens.
			Action cineSceneLoaded = this.CineSceneLoaded;
			if (cineSceneLoaded == null)
			{
				return;
			}
			cineSceneLoaded();
		}

		private void Load(int index)
		{
			this.loaders[index].Load();
		}

		private static SingletonAccessor<CineLoadingManager> ia = new SingletonAccessor<CineLoadingManager>(false);

		public GameObject buttonTemplate;

		public Transform layout;

		public CanvasGroup canvasGroup;

		private bool isSetup;

		private List<CineDebugLoader> loaders;

		private List<CineLoadingManager.ButtonRecord> buttons;

		/// <summary>
		/// Binds one button to a loader index; the listener is added in the constructor, so
		/// creating the record is enough to wire the button.
		/// </summary>
		private class ButtonRecord
		{
			public ButtonRecord(int index, Button button, CineLoadingManager clm)
			{
				this.index = index;
				this.button = button;
				this.clm = clm;
				button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ClickHandler));
			}

			private void ClickHandler()
			{
				this.clm.Load(this.index);
			}

			public int index;

			public Button button;

			public CineLoadingManager clm;
		}
	}
}
