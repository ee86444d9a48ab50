/*
 * Shows the active player's currentTPs from the TAPoints controller, and rewrites the text every
 * frame.
 */
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class TacAidPointsPanel : MonoBehaviour
    {
        public TextMeshProUGUI taText;

        TacAidPointsController TAPoints;

        void Start()
        {
            // Start runs before the first Update, so the cached controller is set before the
            // per-frame refreshes begin.
            TAPoints = GameQueries.activePlayer.TAPoints;
            UpdatePoints();
        }

        void Update()
        {
            UpdatePoints();
        }

        void UpdatePoints()
        {
            taText.text = TAPoints.currentTPs.ToString();
        }

    }
}
