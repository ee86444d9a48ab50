/*
 * Shows the active player's supply points, and hides the whole panel when that player has no
 * supply point controller. Otherwise a coroutine refreshes the count and colors every 0.15 seconds
 * of real time, so scaling game time does not slow it.
 */
using meldefen.Regiments.Commanders;

using System.Collections;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class SupplyPointsPanel : MonoBehaviour
    {
        public GameObject SPPanel;
        public Image icon;
        public TextMeshProUGUI SPCount;

        SupplyPointsController SPController;

        public Color normalColor;

        public Color textColor;

        public Color lockedColor;

        public Image lockedIcon;

        void Start()
        {
            SPController = GameQueries.activePlayer.supplyPoints;
            if (SPController == null)
            {
                SPPanel.SetActive(false);
            }
            else
            {
                StartCoroutine(UpdatePoints());
            }
        }

        IEnumerator UpdatePoints()
        {
            var wfs = new WaitForSecondsRealtime(0.15f);

            while (true)
            {
                // While locked, the count and icon use lockedColor and the lock icon shows in
                // normalColor. When unlocked, the lock icon is fully transparent.
                SPCount.color = SPController.isLocked ? lockedColor : textColor;
                icon.color = SPController.isLocked ? lockedColor : normalColor;
                lockedIcon.color = SPController.isLocked ? normalColor : Color.clear;
                // The count is floored, so 12.8 points show as 12.
                SPCount.text = Mathf.FloorToInt(SPController.currentSPs).ToString();

                yield return wfs;
            }
        }
    }
}
