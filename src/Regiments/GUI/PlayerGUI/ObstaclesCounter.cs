/*
 * Every frame, writes the active player's engPoints.currentEPs value into the text field.
 */
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class ObstaclesCounter : MonoBehaviour
    {
        public TextMeshProUGUI value;

        void Update()
        {
            value.text = GameQueries.activePlayer.engPoints.currentEPs.ToString();   
        }
    }   
}
