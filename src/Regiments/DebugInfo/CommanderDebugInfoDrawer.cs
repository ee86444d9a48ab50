/*
 * Fills a set of serialized TextMeshPro labels and one image with a single commander's names,
 * deployment and TA point amounts and incomes, platoon count and up to four task forces. Draw
 * overwrites every field on each call and keeps no state of its own, so the caller decides which
 * commander is shown and how often it refreshes.
 */
using meldefen.Regiments.Commanders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.DebugInfo
{
    public class CommanderDebugInfoDrawer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI nameLabel;
        [SerializeField]
        private TextMeshProUGUI servNameLabel;
        [SerializeField]
        private TextMeshProUGUI sideLabel;

        [Space(5)]
        [SerializeField]
        private TextMeshProUGUI dpAmount;
        [SerializeField]
        private TextMeshProUGUI dpIncome;

        [Space(5)]
        [SerializeField]
        private TextMeshProUGUI taAmount;

        [SerializeField]
        private TextMeshProUGUI taIncome;

        [Space(5)]
        [SerializeField]
        private TextMeshProUGUI pltCount;

        [Space(5)]
        [SerializeField]
        private Image mbIcon;

        [SerializeField]
        private TextMeshProUGUI mbName;

        [SerializeField]
        private TextMeshProUGUI tf1Name;

        [SerializeField]
        private TextMeshProUGUI tf2Name;

        [SerializeField]
        private TextMeshProUGUI tf3Name;

        public void Draw(Commander cmdr)
        {
            nameLabel.text = cmdr.displayName;
            servNameLabel.text = cmdr.serviceName;
            dpAmount.text = cmdr.deploymentPoints.currentPoints.ToString();
            dpIncome.text = cmdr.deploymentPoints.income.ToString();
            taAmount.text = cmdr.TAPoints.currentTPs.ToString();
            // Gain per second is formatted with two decimals, so 0.5 shows as "0.50"; the other
            // numbers use plain ToString.
            taIncome.text = cmdr.TAPoints.gainPerSecond.ToString("0.00");
            pltCount.text = cmdr.subordinatePlatoons.Count.ToString();
            // Task force 0 is read without a count check, so Draw expects the commander to have at
            // least one task force; it fills both the icon and the main name label.
            mbIcon.sprite = cmdr.taskForces[0].parameters.logo;
            mbName.text = cmdr.taskForces[0].parameters.displayName;

            // Slots 1 to 3 are optional: each label shows its task force only when the list is
            // long enough and "---" otherwise, so a commander with two task forces shows one name
            // and two dashes.
            if (cmdr.taskForces.Count > 1) tf1Name.text = cmdr.taskForces[1].parameters.displayName;
            else tf1Name.text = "---";
            if (cmdr.taskForces.Count > 2) tf2Name.text = cmdr.taskForces[2].parameters.displayName;
            else tf2Name.text = "---";
            if (cmdr.taskForces.Count > 3) tf3Name.text = cmdr.taskForces[3].parameters.displayName;
            else tf3Name.text = "---";
        }
    }
}
