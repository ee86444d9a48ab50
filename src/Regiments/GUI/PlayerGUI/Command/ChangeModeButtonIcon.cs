/*
 * Sets the mode button's icon to mechSprite whenever the active player's selection holds at least
 * one mechanized platoon, and to defaultSprite otherwise. It listens to selection changes only
 * while enabled.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class ChangeModeButtonIcon : MonoBehaviour
    {
        public Button button;
        public Image icon;
        public Sprite defaultSprite;
        public Sprite mechSprite;

        protected virtual void OnEnable()
        {
            GameQueries.activePlayer.selection.OnSelectionChanged.AddListener( SelectionChangedHandler );
            // Runs once on enable so the icon matches any selection made while the component was
            // disabled.
            SelectionChangedHandler();
        }

        protected virtual void OnDisable()
        {
            GameQueries.activePlayer.selection.OnSelectionChanged.RemoveListener( SelectionChangedHandler );
        }

        protected void SelectionChangedHandler()
        {
            icon.sprite = GameQueries.activePlayer.selection.list.Exists( ( PlatoonCore p ) => p.parameters.isMechanized ) ? mechSprite : defaultSprite;
        }
    }
}
