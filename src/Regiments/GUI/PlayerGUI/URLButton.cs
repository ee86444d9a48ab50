/*
 * Opens the URL field with Application.OpenURL when the button is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class URLButton : ButtonBase
    {
        public string URL = "";

        protected override void ClickHandler()
        {
            Application.OpenURL(URL);
        }
    }
}
