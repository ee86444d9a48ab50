/*
 * Shows one task-force slot in the regiment manager, chosen by its index into the player's bought
 * task forces. When that index is beyond the bought list, only an empty placeholder shows, and its
 * button opens the shop. Otherwise it fills the name, icons, upgrade tooltip, platoon and
 * tactical-aid items, and an expander sprite sized by the platoon count. The upgrade area appears
 * only if the task force has an upgrade, and its button stays enabled only while the upgrade is
 * affordable.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.SaveStates;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class RegManagerTaskForceItem : RegManagerTFItemBase
	{
		public GameObject mainItem;
		public GameObject emptyItem;
		public Button emptyButton;
		public GameObject upgradeItem;
		public Button upgradeButton;
		public TextMeshProUGUI upgradePrice;
		public UpgradePathTooltipCaller tooltipCaller;
		[Space(10f)]
		public L10NTextReplacer tfName;
		public Image typeIcon;
		public Image nationalIcon;
		[Space(5f)]
		public Image expander;
		public Sprite expander_1;
		public Sprite expander_2;
		public Sprite expander_3;
		public Sprite expander_4;

		protected void OnEnable()
		{
			emptyButton.onClick.AddListener(EmptyButtonHandler);
			upgradeButton.onClick.AddListener(UpgradeButtonHandler);
		}

		protected void OnDisable()
		{
			emptyButton.onClick.RemoveListener(EmptyButtonHandler);
			upgradeButton.onClick.RemoveListener(UpgradeButtonHandler);
		}

		private void Update()
		{
			// Checked every frame, so the button reacts to operation-point changes made elsewhere.
			upgradeButton.interactable = tfParams != null && tfParams.upgradeTF != null &&
				RegManagerOperationPoints.active.IsAffordable(tfParams.upgradeTF.OP_price);
		}

		public virtual void Init(PhaseSaveState phaseSave, int tfID)
		{
			// Clearing first hides items and blanks icons from whatever this slot showed before.
			Clear();
			this.tfID = tfID;
			// With 2 task forces bought, slots 0 and 1 are filled and slot 2 shows the empty item.
			if (phaseSave.playerSave.boughtTFs.Count <= tfID)
			{
				tfParams = null;
				mainItem.SetActiveLazy(false);
				emptyItem.SetActiveLazy(true);
				upgradeItem.SetActiveLazy(false);
				return;
			}

			tfParams = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[tfID]);
			mainItem.SetActiveLazy(true);
			emptyItem.SetActiveLazy(false);
			upgradeItem.SetActiveLazy(tfParams.upgradeTF != null);
			SetItems(phaseSave, tfID);
		}

		public override void Clear()
		{
			base.Clear();
			tfName.SetID("");
			typeIcon.sprite = null;
			nationalIcon.sprite = null;
			// Making the icon transparent hides it while it has no sprite; SetItems restores
			// white.
			nationalIcon.color = Color.clear;
		}

		protected virtual void SetItems(PhaseSaveState phaseSave, int tfID)
		{
			if (tfParams.upgradeTF != null)
			{
				upgradeItem.SetActiveLazy(true);
				upgradePrice.text = tfParams.upgradeTF.OP_price.ToString();
			}

			typeIcon.sprite = tfParams.typeLogo;
			nationalIcon.sprite = tfParams.nationalLogo;
			nationalIcon.color = Color.white;
			tfName.SetID(tfParams.nameLocID);

			// First() is the same entry as boughtTFs[0], the starting task force for the tooltip's
			// upgrade path.
			TaskForceParameters startTF = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs.First());
			tooltipCaller.SetItem(tfParams, startTF);

			CreatePlatoonButtons(phaseSave, tfID);
			CreateTacAidButtons(tfParams);

			// Picks a sprite from the article count: 1 or fewer gives expander_1, 2 gives
			// expander_2, 3 gives expander_3, and 4 or more gives expander_4. For example, 5
			// articles give expander_4.
			if (tfParams.pltArticles.Count <= 1)
			{
				expander.sprite = expander_1;
			}
			else if (tfParams.pltArticles.Count <= 2)
			{
				expander.sprite = expander_2;
			}
			else if (tfParams.pltArticles.Count <= 3)
			{
				expander.sprite = expander_3;
			}
			else
			{
				expander.sprite = expander_4;
			}
		}

		private void EmptyButtonHandler()
		{
			RegimentManagerPanel.active.SetView(RegimentManagerPanel.eViewState.Shop);
		}

		private void UpgradeButtonHandler()
		{
			// Passes the slot itself, giving RegimentManager access to its tfID and tfParams.
			RegimentManager.active.UpgradeTaskforce(this);
		}
	}
}
