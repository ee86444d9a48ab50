/*
 * Shows the current phase number in warfare game modes, and deactivates itself for any other game
 * mode setup.
 */
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PhaseCountPanel : MonoBehaviour
    {
        public TextMeshProUGUI counter;

        void Start()
        {
            var gmSetup = GameController.active.gmSetup as WarfareGameModeSetup;
            if (gmSetup == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // phaseID is shown one higher, so phaseID 0 displays "1".
            counter.text = (gmSetup.phaseID + 1).ToString();
        }
    }
}
