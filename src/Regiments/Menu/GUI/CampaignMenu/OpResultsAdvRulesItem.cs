/*
 * Shows one advanced rule as a localized name and value, dimming the whole row when the rule still
 * has its default value.
 */
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class OpResultsAdvRulesItem : MonoBehaviour
    {
        public Image pipIcon;
        public TextMeshProUGUI ruleName;
        public TextMeshProUGUI ruleValue;

        /// <summary>
        /// Multiplying by 0.5 halves alpha as well, giving (0.5, 0.5, 0.5, 0.5), so default rows
        /// are both darker and semi-transparent.
        /// </summary>
        public Color defaultColor = Color.white * 0.5f;
        public Color nonDefaultColor = Color.white;

        public void Init(string name, string value, bool isDefault)
        {
            // ": " is passed to GetString with the rule name so the label comes back with a
            // separator before the value.
            ruleName.text = LocalizationManager.GetString(name, ": ");
            ruleValue.text = LocalizationManager.GetString(value);

            if (isDefault)
            {
                pipIcon.color = defaultColor;
                ruleName.color = defaultColor;
                ruleValue.color = defaultColor;
            }
            else
            {
                pipIcon.color = nonDefaultColor;
                ruleName.color = nonDefaultColor;
                ruleValue.color = nonDefaultColor;
            }
        }
    }
}
