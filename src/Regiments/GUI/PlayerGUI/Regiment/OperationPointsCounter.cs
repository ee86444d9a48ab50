/*
 * Writes the active player's current operation points into the text every frame.
 */
using meldefen.Regiments;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class OperationPointsCounter : MonoBehaviour
    {
        public TextMeshProUGUI value;

        void Update()
        {
            value.text = GameQueries.activePlayer.operationPoints.currentOPs.ToString();
        }
    }
}
