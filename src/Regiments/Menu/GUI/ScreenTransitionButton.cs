/*
 * Switches the UI to the canvas group marked by canvasMarker when the Button on this GameObject is
 * clicked; the listener is attached in Awake, before any Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace meldefen.Regiments.Menu.GUI
{
    public class ScreenTransitionButton : MonoBehaviour
    {
        public eCanvasMarkers canvasMarker;

        private Button button;
        private UnityAction clickAction;


        private void Awake()
        {
            clickAction = new UnityAction(ButtonClickedHandler);

            button = GetComponent<Button>();
            button.onClick.AddListener(clickAction);
        }


        private void ButtonClickedHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(canvasMarker);
        }
    }
}
