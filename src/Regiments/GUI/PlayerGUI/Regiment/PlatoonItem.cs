/*
 * Shows one stack in the platoon purchase list, and a click toggles it in BuyPlatoonUserAction's
 * selected items. SetStack binds a stack, and until then the button stays non-interactable. Each
 * frame the item uses one of three displays. An active platoon shows live health, aim, attack,
 * unit count and XP. A depleted stack hides these and shows the stack's XP. Any other stack shows
 * its price, a disabled marker or a block timer. Stack icons and a remaining-units counter appear
 * only for limited stacks.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItem : MonoBehaviour
    {
        public Button button;
        [HideInInspector]
        public StackBase pai;
        public bool hasPAI;                 // Is setup with some value?
        public PlatoonItemVisuals piVis;

        /// <summary>
        /// Scans the buy action's selected items linearly by reference equality, and this runs
        /// every frame from Update.
        /// </summary>
        public bool isSelectedForBuying
        {
            get
            {
                var selectedItems = BuyPlatoonUserAction.instance.items;
                for (int i = 0; i < selectedItems.Count; i++)
                    if (selectedItems[i] == pai)
                    {
                        return true;
                    }
                return false;
            }
        }

        public bool IsArticleAvailable
        {
            get
            {
                // A stack that is not purchaseable is never available. Otherwise its price must
                // not exceed the non-allocated points: price 5 passes with 5 points and fails with
                // 4.
                if (!pai.isPurchaseable) return false;

                var nonAllocatedDPs = GameQueries.activePlayer.deploymentPoints.GetNonAllocatedDPs();
                if (pai.price > nonAllocatedDPs) return false;

                return true;
            }
        }

        /// <summary>
        /// Shown in place of the price for force-disabled stacks.
        /// </summary>
        const string DisabledString = "----";

        // Should be called only once
        public virtual void SetStack(StackBase pai)
        {
            // Setting hasPAI is what lets Update start drawing this stack.
            this.pai = pai;
            hasPAI = true;

            piVis.toolTip.SetPltData(pai.pltParameters, pai);
            piVis.SetPltName(pai.pltParameters);
            piVis.SetIcon(pai.pltParameters);
            piVis.price.SetPrice(pai.price);

            // Companies get a company marker instead of a size count.
            if (pai is CompanyStack) piVis.unitCount.SetCompany();
            else piVis.unitCount.SetCount(pai.currentSize, pai.cantDeployFullPlt);
        }

        void OnEnable()
        {
            // The click listener exists only while the item is enabled; OnDisable removes it.
            button.onClick.AddListener(ClickHandler);
        }

        void OnDisable()
        {
            button.onClick.RemoveListener(ClickHandler);
        }

        void Update()
        {
            if (!hasPAI)
            {
                button.interactable = false;
                return;
            }

            // The button is interactable when input is not disabled and the platoon is active, is
            // already selected for buying, or is available to buy.
            button.interactable = !InputStateController.active.isInputDisabled && (pai.isPltActive || isSelectedForBuying ||
                                                                               !isSelectedForBuying && IsArticleAvailable);

            // Check unit numbers
            piVis.icon_stack1.gameObject.SetActive((!pai.pltParameters.isCompany) && pai.isLimited &&
                                                   !(pai.remainingStackUnits < pai.pltParameters.maxUnitCount * 2));
            // Both stack icons need a limited, non-company stack. For example, with maxUnitCount 4
            // and 9 remaining units, the first icon shows (9 is at least 8) but the second does
            // not (9 is below 12).
            piVis.icon_stack2.gameObject.SetActive((!pai.pltParameters.isCompany) && pai.isLimited &&
                                                   !(pai.remainingStackUnits < pai.pltParameters.maxUnitCount * 3));

            // Platoons, which are perfomed
            if (pai.isPltActive)
            {
                // Live values come from the spawned platoon rather than from the stack.
                piVis.price.Hide();
                PlatoonCore plt = pai.platoon;

                piVis.healthBar.UpdatePlatoonHP(plt);
                piVis.aimIndicator.UpdatePlatoonAim(plt);
                piVis.atkPinger.UpdatePinger(plt);

                piVis.unitCount.SetCount(plt.isCompany, plt.unitCount, pai.cantDeployFullPlt);

                piVis.experience.SetXP(plt.experience.XPLevel);
            }
            // Are destroyed ones?
            else if (pai.isDepleted)
            {
                // A depleted stack shows no price or live widgets, only its stored XP level.
                piVis.price.Hide();

                piVis.healthBar.Hide();
                piVis.aimIndicator.Hide();
                piVis.atkPinger.Hide();
                piVis.unitCount.Hide();

                piVis.experience.SetXP(pai.stackXPLevel);
            }
            // All normal platoons here!
            else
            {
                piVis.price.Show();

                // forceDisable takes precedence over a block timer, and a block timer takes
                // precedence over the price.
                if (pai.forceDisable)
                {
                    piVis.price.text.text = DisabledString;
                }
                else if (pai.isStackBlocked)
                {
                    piVis.price.SetTimer(pai.blockTimeLeft);
                }
                else
                {
                    piVis.price.SetPrice(pai.price);
                }

                piVis.healthBar.Hide();
                piVis.aimIndicator.Hide();
                piVis.atkPinger.Hide();

                // Here the counts come from the stack itself, unlike the active branch, which
                // reads the platoon.
                piVis.unitCount.SetCount(pai is CompanyStack, pai.currentSize, pai.cantDeployFullPlt);

                piVis.experience.SetXP(pai.stackXPLevel);
            }

            // Show number of left units
            if (pai.isLimited)
            {
                // Shown for any limited stack, whichever branch ran above.
                piVis.remainingUnits.Show();
                piVis.remainingUnits.SetValue(pai.remainingStackUnits);
            }
            else
            {
                piVis.remainingUnits.Hide();
            }
        }

        void ClickHandler()
        {
            // Active platoons cannot be toggled for buying.
            if (pai.isPltActive) return;
            ChangeSelectingState();
        }

        void ChangeSelectingState()
        {
            // Adds the stack when it is not selected and removes it when it already is.
            if (!isSelectedForBuying)
            {
                BuyPlatoonUserAction.instance.AddSelectedItem(pai);
            }
            else
            {
                BuyPlatoonUserAction.instance.RemoveSelectedItem(pai);
            }
        }
    }
}
