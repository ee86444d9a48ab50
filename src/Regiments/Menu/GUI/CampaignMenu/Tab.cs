/*
 * A serializable tab that forwards its toggle's value changes, together with the index given in
 * Register, to a callback. SetActive shows or hides the tab's content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    [Serializable]
    public class Tab
    {
        public Toggle toggle;
        public GameObject content;
        public Image highlight;
        private int index;
        private Action<int, bool> toggleAction;

        public void Register(int index, Action<int, bool> toggleAction)
        {
            this.index = index;
            this.toggleAction = toggleAction;
            this.toggle.onValueChanged.AddListener(this.ToggleChangeHandler);
        }
        private void ToggleChangeHandler(bool value)
        {
            // Depends on Register having stored the callback before the toggle first changes.
            this.toggleAction.Invoke(this.index, value);
        }
        public void SetActive(bool state)
        {
            this.content.gameObject.SetActive(state);
        }
    }
}
