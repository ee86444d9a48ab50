/*
 * Plays the dropdown-changed UI sound whenever the TMP_Dropdown on this GameObject changes its
 * value, using a listener added in Start.
 */
using meldefen.Regiments.Audio;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.Menu
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownValueChangedSound : MonoBehaviour
    {
        private TMP_Dropdown dropdown;


        //-------------------------

        private void Start()
        {
            dropdown = GetComponent<TMP_Dropdown>();
            dropdown.onValueChanged.AddListener(ValueChangedHandler);
        }


        /// <summary>
        /// The int parameter matches onValueChanged's signature; the selected index is not used, so
        /// every change plays the same sound.
        /// </summary>
        private void ValueChangedHandler(int value)
        {
            UISoundsManager.active.PlaySound(UISoundsManager.eUISoundEvents.DropdownValueChanged);
        }
    }
}
