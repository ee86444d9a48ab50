/*
 * Selectable leaf of the Regipedia tree. A click raises Selected with this leaf. SetSelected marks
 * the leaf by changing the alpha of the button colours. Setup stores the object to display, the
 * unit-display flag and extraID, and shows an icon only when a sprite is given.
 */
using System;
using meldefen.Localization;
using meldefen.Regiments.Dismounts;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaTreeLeaf : RegipediaTreeItem
	{
		#region Components / References

		[SerializeField] private Button button;
		[SerializeField] private Image background;
		[SerializeField] private L10NTextReplacer locTR;

		[Space(5)]
		[SerializeField] private GameObject iconGO;
		[SerializeField] private Image icon;

		#endregion //Components / References

		#region State

		public GameObject displayObject { get; protected set; }
		public string     extraID;
		public bool       useUnitDisplay;

		public event Action<RegipediaTreeLeaf> Selected;

		#endregion //State

		#region Extra / Properties

		#endregion //Extra / Properties

		protected override void Awake()
		{
			base.Awake();
			iconGO.SetActiveLazy(false);
		}

		private void Start()
		{
			button.onClick.AddListener(Clicked);
			// Each leaf starts unselected.
			SetSelected(false);
		}

		private void Clicked()
		{
			Selected?.Invoke(this);
		}
		public void SetSelected(bool state)
		{
			// ColorBlock is a struct, so the edited copy must be assigned back to button.colors at
			// the end.
			ColorBlock clrs = button.colors;
			// Selected leaves use alpha 0.33 and others 0.01 in the normal, highlighted and
			// pressed states; other states are left unchanged.
			clrs.normalColor      = clrs.normalColor._SwitchAlpha(state ? 0.33f : 0.01f);
			clrs.highlightedColor = clrs.highlightedColor._SwitchAlpha(state ? 0.33f : 0.01f);
			clrs.pressedColor     = clrs.pressedColor._SwitchAlpha(state ? 0.33f : 0.01f);

			button.colors = clrs;
		}
		public void Setup(string[] locIDs, GameObject displayObject, bool useUnitDisplay, Sprite sprite = null, string extraID = "")
		{
			locTR.SetID(locIDs);

			this.displayObject = displayObject;
			this.useUnitDisplay = useUnitDisplay;
			this.extraID = extraID;

			if(sprite == null)
			{
				iconGO.SetActiveLazy(false);
				return;
			}
			iconGO.SetActiveLazy(true);
			icon.sprite = sprite;
		}
	}
}
