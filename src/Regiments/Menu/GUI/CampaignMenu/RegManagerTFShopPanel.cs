/*
 * A singleton shop panel that lists the task forces available for purchase, one pooled row per
 * entry. A row click selects it, and the buy button is enabled only while a selection exists and
 * its operation-point price is affordable. Buying hides that row and hands the article to
 * RegimentManager. It then clears the selection and returns to the manager view. While enabled,
 * the panel rebuilds its rows whenever the phase save changes.
 */
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.Shopping;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class RegManagerTFShopPanel : MonoBehaviour
	{
		public static RegManagerTFShopPanel active => ia.instance;
		private static SingletonAccessor<RegManagerTFShopPanel> ia = new SingletonAccessor<RegManagerTFShopPanel>(false);

		public GameObject itemPrefab;
		public Transform layout;
		public Button buyButton;
		public Button closeButton;
		public Button closeButton2;

		private TaskForceShopItemButton selectedItem;
		/// <summary>
		/// items, itemButtons and tooltipCallers grow together in Expand, so index i in each refers
		/// to the same row object.
		/// </summary>
		private List<TaskForceItem> items;
		private List<TaskForceShopItemButton> itemButtons;
		private List<UpgradePathTooltipCaller> tooltipCallers;

		private void Awake()
		{
			// At Awake selectedItem is still null, so this only establishes the empty-selection
			// state.
			ResetSelectedItem();
			layout.ClearChildren();
			items = new List<TaskForceItem>();
			itemButtons = new List<TaskForceShopItemButton>();
			tooltipCallers = new List<UpgradePathTooltipCaller>();
		}

		private void OnEnable()
		{
			// Subscribed only while enabled, so a hidden panel picks up save changes through Init
			// or its next enable cycle.
			RegimentManager.active.PhaseSaveChanged += PhaseSaveChangedHandler;
			buyButton.onClick.AddListener(BuyButtonHandler);
			closeButton.onClick.AddListener(CloseButtonHandler);
			closeButton2.onClick.AddListener(CloseButtonHandler);
		}

		private void OnDisable()
		{
			RegimentManager.active.PhaseSaveChanged -= PhaseSaveChangedHandler;
			buyButton.onClick.RemoveListener(BuyButtonHandler);
			closeButton.onClick.RemoveListener(CloseButtonHandler);
			closeButton2.onClick.RemoveListener(CloseButtonHandler);
		}

		private void Update()
		{
			// Checked every frame, so spending points elsewhere disables the button without an
			// event.
			buyButton.interactable = selectedItem != null &&
				RegManagerOperationPoints.active.IsAffordable(selectedItem.tfArticleInst.parameters.OP_price);
		}

		public void Init(PhaseSaveState phaseSave)
		{
			// Clears the selection before the rows are refilled, so it cannot point at a row that
			// now shows another task force.
			ResetSelectedItem();
			UpdateItems(phaseSave);
		}

		private void PhaseSaveChangedHandler()
		{
			var phaseSave = RegimentManager.active.phaseSave;
			UpdateItems(phaseSave);
		}

		public void UpdateItems(PhaseSaveState phaseSave)
		{
			Clear();

			// The first bought task force is passed to every tooltip as the starting point for its
			// upgrade path, so at least one task force must have been bought.
			TaskForceParameters startTF = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[0]);

			var sTfs = phaseSave.playerSave.availableShopTFs.Select(tf => GUIDManager.GuidToSO<TaskForceParameters>(tf)).ToList();
			var tfAInstances = sTfs.Select(tf => new TaskForceArticleInstance(tf)).ToList();

			// Makes sure at least one row exists per available task force; extra rows stay hidden
			// from Clear.
			Expand(sTfs.Count);

			for (int i = 0; i < sTfs.Count; i++)
			{
				itemButtons[i].Show();
				itemButtons[i].SetArticle(tfAInstances[i]);
				items[i].SetItem(tfAInstances[i].parameters);
				tooltipCallers[i].SetItem(tfAInstances[i].parameters, startTF);
			}
		}

		private void ResetSelectedItem()
		{
			Unselect();
			selectedItem = null;
		}

		public void BuyButtonHandler()
		{
			// The row is hidden before the purchase call, and the selection is cleared before
			// switching views.
			selectedItem.Hide();
			RegimentManager.active.BuyTaskForce(selectedItem.tfArticleInst);
			ResetSelectedItem();
			CloseButtonHandler();
		}

		private void ItemButtonHandler(TaskForceShopItemButton itemButton)
		{
			// The previous row is unhighlighted first, so at most one row looks selected.
			Unselect();
			selectedItem = itemButton;
			selectedItem.SetSelected();
		}

		private void Unselect()
		{
			if (selectedItem != null)
			{
				selectedItem.SetUnselected();
			}
		}

		private void Clear()
		{
			for (int i = 0; i < itemButtons.Count; i++)
			{
				itemButtons[i].Hide();
			}
		}

		private void CloseButtonHandler()
		{
			RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.Manager);
		}

		protected void Expand(int count)
		{
			// Uses items.Count as the pool size, since the three lists always grow together.
			int toCreate = count - items.Count;
			for (int i = 0; i < toCreate; i++)
			{
				var item = Instantiate(itemPrefab, layout);

				var tfb = item.GetComponent<TaskForceShopItemButton>();
				// Each row is subscribed once when created; pooled rows are reused, so they are
				// not subscribed again.
				tfb.ButtonClicked += ItemButtonHandler;
				itemButtons.Add(tfb);

				var tfi = item.GetComponent<TaskForceItem>();
				items.Add(tfi);

				var tuv = item.GetComponent<UpgradePathTooltipCaller>();
				tooltipCallers.Add(tuv);
			}
		}
	}
}
