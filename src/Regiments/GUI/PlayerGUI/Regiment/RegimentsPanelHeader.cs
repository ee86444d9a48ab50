/*
 * Fills the regiments header with the name and logo of the active player's first task force. This
 * happens each time that player raises MainBodyAdded. The icon and its shadow get the same sprite,
 * and the subscription lasts only while the header is enabled.
 */
using meldefen.Localization;
using meldefen.Regiments.Commanders;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class RegimentsPanelHeader : MonoBehaviour
    {
        public L10NTextReplacer regLabel;

        public Image regIcon;
        public Image regIconShadow;

        void OnEnable()
        {
            var p = GameQueries.activePlayer;
            p.MainBodyAdded += MainBodyAddedHandler;
        }

        void OnDisable()
        {
            var p = GameQueries.activePlayer;
            p.MainBodyAdded -= MainBodyAddedHandler;
        }

        void MainBodyAddedHandler()
        {
            // taskForces must hold at least one entry when the event fires.
            regLabel.SetID(GameQueries.activePlayer.taskForces[0].parameters.nameLocID);

            regIcon.sprite = GameQueries.activePlayer.taskForces[0].parameters.logo;
            regIconShadow.sprite = GameQueries.activePlayer.taskForces[0].parameters.logo;
        }
    }
}
