/*
 * Shared base for task force cards. SetItem clears the card, builds the platoon and tactical aid
 * buttons, sets the national flag, localized name and colours, and picks an expander sprite from
 * the platoon count. Awake records the colours set in the editor for the regiment icon and
 * expander, so Clear can make them transparent and SetItem can restore them. Subclasses can scale
 * the button lists through pltUpscale and taUpscale and extend SetItem and Clear.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Localization;


namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public abstract class TFItemBase : MonoBehaviour
    {
        public PlatoonItemsList platoonsList;
        public TacAidItemsList tacAidsList;

        [Space(3f)]
        public L10NTextReplacer tfName;

        public Image regimentIcon;
        public Image nationalIcon;
        protected Color regimentIconColor;

        protected Color expanderColor;
        [Space(5f)]
        public Image expander;
        public Sprite expander_1;
        public Sprite expander_2;
        public Sprite expander_3;
        public Sprite expander_4;

        public virtual float pltUpscale { get { return 1f; } }
        public virtual float taUpscale { get { return 1f; } }

        protected virtual void Awake()
        {
            // Must run before the first Clear, which overwrites these colours with clear.
            regimentIconColor = regimentIcon.color;
            expanderColor = expander.color;
        }

        public virtual void SetItem(TaskForceParameters tfParams)
        {
            // Clearing first ensures buttons and sprites from a previous task force do not remain.
            Clear();

            platoonsList.CreatePlatoonButtons(tfParams, pltUpscale);
            tacAidsList.CreateTacAidButtons(tfParams, taUpscale);

            nationalIcon.sprite = tfParams.nationalLogo;
            nationalIcon.color = Color.white;

            tfName.SetID(tfParams.nameLocID);
            // Only the colour is restored here; the regiment icon sprite stays null from Clear
            // unless a subclass sets it.
            regimentIcon.color = regimentIconColor;
            expander.color = expanderColor;

            SetExpander(tfParams.pltArticles.Count);
        }

        public virtual void Clear()
        {
            platoonsList.Clear();
            tacAidsList.Clear();

            tfName.SetID("");

            nationalIcon.sprite = null;
            nationalIcon.color = Color.clear;

            regimentIcon.sprite = null;
            regimentIcon.color = Color.clear;

            expander.sprite = null;
            expander.color = Color.clear;
        }

        /// <summary>
        /// Picks one of four sprites: 0 or 1 platoons use expander_1, 2 uses expander_2, 3 uses
        /// expander_3, and 4 or more use expander_4.
        /// </summary>
        protected void SetExpander(int val)
        {
            if (val <= 1)
            {
                expander.sprite = expander_1;
            }
            else if (val <= 2)
            {
                expander.sprite = expander_2;
            }
            else if (val <= 3)
            {
                expander.sprite = expander_3;
            }
            else
            {
                expander.sprite = expander_4;
            }
        }

    }
}
