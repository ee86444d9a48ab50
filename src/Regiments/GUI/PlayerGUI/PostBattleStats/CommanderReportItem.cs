/*
 * One row of the post-battle commander table. Set fills in the national flag, the name in the
 * commander's colour, and the kills, losses and ratio figures, passing each number to a localized
 * text replacer.
 */
using meldefen.Localization;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.PostBattleReports;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class CommanderReportItem : MonoBehaviour
    {
        [SerializeField]
        Image natFlag;

        [SerializeField]
        TextMeshProUGUI cmdrName;

        [SerializeField]
        L10NTextReplacer kills;

        [SerializeField]
        L10NTextReplacer losses;

        [SerializeField]
        L10NTextReplacer kdRatio;

        public void Set(Sprite natFlag, Color color, string cmdrName, int kills, int losses, float kdRatio)
        {
            this.natFlag.sprite = natFlag;
            this.cmdrName.text = cmdrName;
            this.cmdrName.color = color;

            this.kills.SetID(kills.ToString());
            this.losses.SetID(losses.ToString());
            // The ratio is shown with two decimals; for example, 1.5 becomes "1.50".
            this.kdRatio.SetID(kdRatio.ToString("0.00"));
        }
    }
}
