/*
 * Runs a localized dropdown option row: Init sets the label, rebuilds the options through the
 * dropdown replacer, selects the start index and only then forwards user changes as
 * onValueChanged. SetIndex changes the selection without notifying, and GetIndex and GetValue read
 * the current choice.
 */
using meldefen.Localization;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.Menu.GUI
{
    public class OptionsController : OptionElementBase
    {
        [SerializeField]
        private TMP_Dropdown dropDown;
        [SerializeField]
        private L10NDropdownReplacer locDDR;


        [HideInInspector]
        public UnityEvent onValueChanged;


        public void Init(string locID, List<string> optionsLocIDs, int initVal)
        {
            Init(locID, optionsLocIDs, null, initVal);
        }

        public void Init(string locID, List<string> optionsLocIDs, List<Sprite> sprites, int initVal)
        {
            locTR.SetID(locID);

            dropDown.ClearOptions();
            // Removing listeners first means calling Init again does not add a second handler.
            dropDown.onValueChanged.RemoveAllListeners();

            if(sprites != null)
            {
                locDDR.SetOptionsLocIDs(optionsLocIDs, sprites);
            }
            else
            {
                locDDR.SetOptionsLocIDs(optionsLocIDs);
            }

            // Set before the listener is added, so the start value does not raise onValueChanged.
            dropDown.value = initVal;

            dropDown.onValueChanged.AddListener(ValueChangeHandler);
        }


        private void ValueChangeHandler(int value)
        {
            onValueChanged?.Invoke();
        }



        public int GetIndex()
        {
            return dropDown.value;
        }

        public string GetValue()
        {
            // Returns the text held in the dropdown's option list for the current index, so it is
            // whatever text locDDR filled in.
            return dropDown.options[dropDown.value].text;
        }


        public void SetIndex(int value)
        {
            dropDown.SetValueWithoutNotify(value);
        }


        public void SetInteractable(bool state)
        {
            dropDown.interactable = state;
            // Only the label is dimmed, to half-brightness white with half alpha.
            locTR.text.color = state ? Color.white : (Color.white / 2f);
        }
    }
}
