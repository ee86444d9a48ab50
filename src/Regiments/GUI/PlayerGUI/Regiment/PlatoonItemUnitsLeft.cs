/*
 * Shows a number in a text field over a background image. Show and Hide switch both together, and
 * SetValue never changes visibility.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemUnitsLeft : MonoBehaviour
    {
        public TextMeshProUGUI text;

        public Image background;

        //---

        public void SetValue(int value)
        {
            text.text = value.ToString();
        }

        //---

        public void Show()
        {
            text.enabled = true;
            background.enabled = true;
        }

        public void Hide()
        {
            text.enabled = false;
            background.enabled = false;
        }
    }
}
