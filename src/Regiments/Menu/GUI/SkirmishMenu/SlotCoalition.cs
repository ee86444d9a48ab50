/*
 * Coalition dropdown for one slot. The options come from the coalitions list in order, and the
 * selected index is cast directly to eCoalitions, so the list order must follow the enum's values.
 * Each user change updates coalition and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using meldefen.Localization;
using UnityEngine;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class SlotCoalition : MonoBehaviour
    {
        /// <summary>
        /// Label ID and logo for one dropdown entry.
        /// </summary>
        [Serializable]
        public class CoalitionData
        {
            public string coalitionLocID;
            public Sprite coalitionLogo;
        }

        public L10NDropdownReplacer dropdownReplacer;
        public TMP_Dropdown coalitionDropdown;

        public List<CoalitionData> coalitions;

        public eCoalitions coalition { get; protected set; }

        public event Action ValueChanged;

        public void Init(eCoalitions coalition)
        {
            UpdateCoalitionList();

            coalitionDropdown.onValueChanged.AddListener(CoalitionDropdownValueChangedHandler);
            // Set before the dropdown value, so coalition is correct even when the assignment
            // raises no change.
            this.coalition = coalition;
            // Example: a coalition whose enum value is 1 selects the second entry.
            coalitionDropdown.value = (int)coalition;
        }

        private void CoalitionDropdownValueChangedHandler(int index)
        {
            coalition = (eCoalitions)index;
            ValueChanged?.Invoke();
        }

        private void UpdateCoalitionList()
        {
            var locIDs = new List<string>();
            var logos = new List<Sprite>();

            for (int i = 0; i < coalitions.Count; i++)
            {
                locIDs.Add(coalitions[i].coalitionLocID);
                logos.Add(coalitions[i].coalitionLogo);
            }

            dropdownReplacer.SetOptionsLocIDs(locIDs, logos);
        }

    }
}
