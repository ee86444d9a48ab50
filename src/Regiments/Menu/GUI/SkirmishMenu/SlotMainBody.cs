/*
 * Force dropdown for one slot: entry 0 is Random, and entry n is the coalition's force n-1.
 * forceSetup holds the chosen force, or null for Random. UpdateTFList rebuilds the list for a new
 * coalition and resets the choice to the first force.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using meldefen.Localization;
using TMPro;
using System.Linq;


namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class SlotMainBody : MonoBehaviour
    {
        public L10NDropdownReplacer dropdownReplacer;
        public TMP_Dropdown forcesDropdown;

        eCoalitions coalition;
        public List<ForceSetupParameters> validForces { get; protected set; }

        public ForceSetupParameters forceSetup { get; protected set; }

        public event Action ValueChanged;

        public void Init(eCoalitions coalition)
        {
            // Builds the list before attaching the listener.
            UpdateTFList(coalition);

            forcesDropdown.onValueChanged.AddListener(TFDropdownValueChangedHandler);
        }

        private void TFDropdownValueChangedHandler(int index)
        {
            // Fetches the list again rather than using validForces. Index 0 gives null, and index
            // 3 gives the third force.
            var forceSetups = SkirmishTFList.instance.GetForcesForCoalition(coalition);
            forceSetup = index == 0 ? null : forceSetups[index - 1];

            ValueChanged?.Invoke();
        }

        public void UpdateTFList(eCoalitions coalition)
        {
            this.coalition = coalition;
            validForces = SkirmishTFList.instance.GetForcesForCoalition(this.coalition);
            // The coalition must have at least one force, since indexing [0] throws on an empty
            // list.
            forceSetup = validForces[0];

            var logos = validForces.Select(f => f.mainBody.logo).ToList();
            var locIDs = validForces.Select(f => f.mainBody.nameLocID).ToList();

            locIDs.Insert(0, "LS_Random");
            logos.Insert(0, null);

            dropdownReplacer.SetOptionsLocIDs(locIDs, logos);

            // Entry 1 is validForces[0], matching forceSetup. It is set without notify, so no
            // ValueChanged is raised here.
            forcesDropdown.SetValueWithoutNotify(1);
        }

    }
}
