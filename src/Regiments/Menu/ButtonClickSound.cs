/*
 * Plays the generic click UI sound each time the Button on this GameObject is clicked, by adding a
 * listener to its onClick event in Start; RequireComponent keeps that Button present.
 */
using meldefen.Regiments.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickSound : MonoBehaviour
    {
        private Button button;


        //-------------------------

        private void Start()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(ClickHandler);
        }


        private void ClickHandler()
        {
            UISoundsManager.active.PlaySound(UISoundsManager.eUISoundEvents.ClickGeneric);
        }
    }
}
