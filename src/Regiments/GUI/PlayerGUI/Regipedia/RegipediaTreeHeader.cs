/*
 * Collapsible header node of the Regipedia tree. A click toggles isExpanded through SetState.
 * SetState shows or hides the child items, switches the +/- label, recomputes this node's height,
 * and then raises Expanded. The header starts expanded. Setup sets the text and initial state and
 * shows an icon only when a sprite is given.
 */
using System;
using meldefen.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaTreeHeader : RegipediaTreeItem
	{
		#region Components / References

		[SerializeField] private Button button;
		[SerializeField] private L10NTextReplacer locTR;
		[SerializeField] private TextMeshProUGUI expanderLabel;

		[Space(5)]
		[SerializeField] private GameObject iconGO;
		[SerializeField] private Image icon;

		#endregion //Components / References

		#region State

		//Transient
		private bool isExpanded = true;

		private RegipediaTreeView treeView;

		public event Action<RegipediaTreeHeader> Expanded;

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
			treeView = GetComponentInParent<RegipediaTreeView>();

			button.onClick.AddListener(Clicked);

			UpdateChildren();
		}

		private void Clicked()
		{
			SetState(!isExpanded);
		}
		public void SetState(bool expanded)
		{
			isExpanded = expanded;
			UpdateChildren();

			// Raised on every state change, including the one made by Setup.
			Expanded?.Invoke(this);
		}
		private void UpdateChildren()
		{
			expanderLabel.text = isExpanded ? "-" : "+"; //Unicode probably fails on android
			children.ForEach(c => c.gameObject.SetActive(isExpanded));

			UpdateElementHeight();
		}
		/// <summary>
		/// A collapsed header counts only its own row; an expanded one adds its children's heights
		/// through the base class.
		/// </summary>
		protected override void UpdateElementHeight()
		{
			if(isExpanded)
			{
				base.UpdateElementHeight();
			}
			else
			{
				element.minHeight = rectHeight;
			}
		}

		/// <summary>
		/// SetState runs before the sprite check, so the state is applied even when no icon is
		/// shown.
		/// </summary>
		public void Setup(string[] locIDs, Sprite sprite = null, bool expanded = true)
		{
			locTR.SetID(locIDs);
			SetState(expanded);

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
