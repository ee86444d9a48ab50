/*
 * Shows one platoon stack in the regiment manager and offers a reinforce button for it. SetItem
 * fills the PlatoonItemVisuals from the task force's platoon article and the stack save, then
 * refreshes the button. That refresh also runs on enable and whenever RegimentManager raises
 * PhaseSaveChanged. Reinforcing costs the missing unit count, capped at the platoon maximum, times
 * the per-unit campaign price times the OP-per-DP rate. A click hands the stack to
 * RegimentManager.RestoreStack, which recomputes the same amount and applies it.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.SaveStates;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class RegManagerPlatoonItem : MonoBehaviour
    {
        /* unity inspector vars */
        public PlatoonItemVisuals piVis;
        public Button reinforceButton;
        public TextMeshProUGUI reinforcePrice;
        public L10NTooltipReplacer tooltip;

        /* properties */
        public StackSaveState stackSave { get; protected set; }
        /// <summary>
        /// Reads through pltArticle, so it is only usable between SetItem and Clear.
        /// </summary>
        public PlatoonParameters pltParams { get { return this.pltArticle.platoonParameters; } }
        public PlatoonArticle pltArticle { get; protected set; }

        /* operational functions */
        private void OnEnable()
        {
            this.reinforceButton.onClick.AddListener(this.ClickHandler);

            RegimentManager.active.PhaseSaveChanged += this.PhaseSaveChangedHandler;
            // Refreshes immediately so the button matches the current save on enable; with no
            // stack set it simply hides the button.
            this.PhaseSaveChangedHandler();
        }
        private void OnDisable()
        {
            this.reinforceButton.onClick.RemoveListener(this.ClickHandler);
            RegimentManager.active.PhaseSaveChanged -= this.PhaseSaveChangedHandler;
        }
        /// <summary>
        /// After Clear, stackSave is null, so later phase-save changes keep the reinforce button
        /// hidden until SetItem runs again.
        /// </summary>
        public virtual void Clear()
        {
            this.stackSave = null;
            this.pltArticle = null;
            this.reinforceButton.gameObject.SetActiveLazy(false);
        }
        public virtual void SetItem(TaskForceParameters tfParams, StackSaveState stackSave, int stackID)
        {
            this.stackSave = stackSave;
            this.pltArticle = tfParams.pltArticles[stackID];
            // The stack's totalCount is what the item presents as remaining units.
            var remainingUnitCount = stackSave.totalCount;

            this.piVis.iconBkg.color = Color.black;
            this.piVis.toolTip.SetPltData(this.pltParams, null, this.pltArticle);
            this.piVis.SetPltName(this.pltParams);
            this.piVis.SetIcon(this.pltParams);
            this.piVis.price.SetPrice(tfParams.pltArticles[stackID].price);
            this.piVis.healthBar.Hide();
            this.piVis.aimIndicator.Hide();
            this.piVis.atkPinger.Hide();
            this.piVis.experience.SetXP(stackSave.xpLevel);

            // An unlimited stack always shows a full platoon of units, with no extra-stack icons
            // and no remaining counter.
            if (stackSave.maxSize == -1) // infinite
            {
                this.piVis.icon_stack1.gameObject.SetActive(false);
                this.piVis.icon_stack2.gameObject.SetActive(false);
                this.piVis.remainingUnits.Hide();
                this.piVis.unitCount.SetCount(this.pltArticle.platoonParameters.isCompany, this.pltArticle.maxUnitCount, isNotFull: false);
            }
            else
            {
                // Extra stack icons mark whole multiples of a platoon. For example, with
                // maxUnitCount 4 and 9 remaining, the first icon shows (9 ≥ 8) and the second does
                // not (9 < 12). Companies never show them.
                this.piVis.icon_stack1.gameObject.SetActive(!pltArticle.platoonParameters.isCompany && remainingUnitCount >= (pltArticle.maxUnitCount * 2));
                this.piVis.icon_stack2.gameObject.SetActive(!pltArticle.platoonParameters.isCompany && remainingUnitCount >= (pltArticle.maxUnitCount * 3));
                this.piVis.remainingUnits.Show();
                this.piVis.remainingUnits.SetValue(remainingUnitCount);
                // Displays at most one platoon's worth and flags it not full below that; for
                // example, 3 remaining of a maximum of 4 shows 3 marked not full.
                this.piVis.unitCount.SetCount(this.pltArticle.platoonParameters.isCompany, Mathf.Min(remainingUnitCount, pltArticle.maxUnitCount), isNotFull: remainingUnitCount < pltArticle.maxUnitCount);
            }
            this.PhaseSaveChangedHandler();
        }
        private void PhaseSaveChangedHandler()
        {
            // Hides the button whenever no stack is bound or the manager has no campaign loaded
            // yet.
            if (this.stackSave == null || RegimentManager.active.slotRecord == null || RegimentManager.active.slotRecord.campDesc == null)
            {
                this.reinforceButton.gameObject.SetActiveLazy(false);
                return;
            }
            // For a stack with maxSize -1 this difference is negative whenever totalCount is zero
            // or more, so unlimited stacks never offer reinforcement.
            var unitDif = stackSave.maxSize - stackSave.totalCount;
            if (unitDif > 0)
            {
                // Caps the refill at one platoon. For example, maxSize 12, totalCount 5 and
                // maxUnitCount 4 give 4 units; at 10 per unit and 1.5 OP per DP the price is 60.
                unitDif = Mathf.Clamp(unitDif, 0, pltParams.maxUnitCount);
                int price = Mathf.RoundToInt(unitDif * pltParams.campaignPricePerUnit * RegManagerOperationPoints.active.OPPerDP);
                var affordable = RegManagerOperationPoints.active.IsAffordable(price);
                this.reinforcePrice.text = price.ToString();
                this.tooltip.SetID(LocalizationManager.GetFormatString("LS_ReinforceTooltip", unitDif.ToString()));
                this.reinforceButton.gameObject.SetActiveLazy(true);
                // An unaffordable reinforcement stays visible with its price but cannot be
                // clicked.
                this.reinforceButton.interactable = affordable;
            }
            else
            {
                this.reinforceButton.gameObject.SetActiveLazy(false);
            }
        }

        /* input event handlers */
        private void ClickHandler()
        {
            // RestoreStack computes the price on its own, so its formula must stay identical to
            // the one shown here.
            RegimentManager.active.RestoreStack(this.stackSave, this.pltParams);
        }
    }
}
