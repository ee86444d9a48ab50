/*
 * Fills the tactical aid tooltip with an icon, header, description, price, recharge time and
 * call-in delay. Both Show overloads go through ShowTA, which resets the labels and hint
 * backgrounds on every call. The article-instance overload then overrides the recharge and call-in
 * lines while extra delay remains.
 */
using UnityEngine;
using meldefen.Regiments.TacAids;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class TacAidTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<TacAidTooltip> sa = new SceneSingletonAccessor<TacAidTooltip>(false);
        public static TacAidTooltip active => sa.instance;

        // params
        public UnityEngine.UI.Image icon;

        [Space(3)] public Localization.L10NTextReplacer headerText;

        public Localization.L10NTextReplacer bodyText;

        [Space(3)] public TMPro.TextMeshProUGUI priceValue;

        [Space(3)] public Localization.L10NTextReplacer rechargeLbl;

        public TMPro.TextMeshProUGUI rechargeValue;
        public Localization.L10NTextReplacer callInLbl;
        public TMPro.TextMeshProUGUI callInValue;
        public UnityEngine.UI.Image hintBkg;
        public UnityEngine.UI.Image hintBkg2;

        protected override void Awake()
        {
            base.Awake();

            icon.sprite = null;
        }

        public void Show(Regiments.TacAids.TacAidParametersBase taParams)
        {
            // The warm-up time is rounded up to whole seconds, so for example 4.2 becomes 5.
            ShowTA(taParams, taParams.CPPrice, taParams.rechargeDelay, Mathf.CeilToInt(taParams.warmUpTime));
        }

        /// <summary>
        /// An instance supplies its own price and delay in place of the base parameters.
        /// </summary>
        public void Show(TacAidArticleInstance taai)
        {
            ShowTA(taai.tacAidParameters, taai.price, taai.delay, Mathf.CeilToInt(taai.tacAidParameters.warmUpTime));

            // This runs after ShowTA, so these changes win over the defaults it just set.
            if (taai.extraDelayLeft > 0)
            {
                hintBkg.enabled = true;
                hintBkg2.enabled = true;
                rechargeValue.text = TimerManager.TimeToString(taai.fullCalcDelay);

                // The call-in label is swapped and its value blanked.
                callInLbl.SetID("LS_AirStrike_Destroyed");
                callInValue.text = "";
            }
        }

        private void ShowTA(TacAidParametersBase taParams, int price, int recharge, int callDelay)
        {
            base.Show();

            icon.sprite = taParams.icon;
            // The header joins two localization IDs with a line break between them.
            headerText.SetID(taParams.string1LocID, "\n", taParams.string2LocID);
            bodyText.SetID(taParams.descLocID);
            // The hints are hidden here so an earlier extra-delay display doesn't carry over.
            hintBkg.enabled = false;
            hintBkg2.enabled = false;

            priceValue.text = price.ToString();

            rechargeLbl.SetID("LS_TacAid_Recharge");
            callInLbl.SetID("LS_TacAid_CallInDelay");

            rechargeValue.text = TimerManager.TimeToString(recharge);

            callInValue.text = TimerManager.TimeToString(callDelay);
        }
    }
}
