/*
 * One commander row in the skirmish setup. It combines a slot-type dropdown, a coalition dropdown
 * and a force dropdown, each held by its own child controller, and re-raises their changes as a
 * single ValueChanged that carries this slot. Init must run first: it seeds each child, then
 * subscribes to them, so events raised while the children initialise are not forwarded, and it
 * ends with one explicit notification. A coalition change rebuilds the force list before
 * notifying. While the slot is Closed, its coalition, force and hint objects are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.Steam;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class CmdrSlot : MonoBehaviour
    {
        [SerializeField] private SlotType slotTypeController;
        [SerializeField] private SlotCoalition slotCoalitionController;
        [SerializeField] private SlotMainBody slotMainBodyController;
        [SerializeField] private TextMeshProUGUI id;
        [SerializeField] private GameObject tfHint;
        [SerializeField] private EventTrigger dropdownTrigger;
        [SerializeField] private CanvasGroup tfCG;
        [SerializeField] private GameObject demoHintInst;

        public int index { get; protected set; }
        public eSides side { get; protected set; }

        public event Action<CmdrSlot> ValueChanged;

        /// <summary>
        /// A disabled component reports Closed whatever its dropdown shows, so the parsers skip it.
        /// </summary>
        public eCommanderSlotType slotType => enabled
            ? slotTypeController.slotType
            : eCommanderSlotType.Closed;
        public eCoalitions coalition => slotCoalitionController.coalition;
        public ForceSetupParameters forceSetup => slotMainBodyController.forceSetup;
        public List<ForceSetupParameters> validForces => slotMainBodyController.validForces;

        public void Init(
            int index,
            eSides side,
            eCommanderSlotType slot,
            eCoalitions coalition)
        {
            id.text = index.ToString();

            this.index = index;
            this.side = side;

            slotTypeController.Init(slot, side);
            slotCoalitionController.Init(coalition);
            slotMainBodyController.Init(coalition);

            // Subscribing only after the child Init calls keeps their initial dropdown changes
            // from reaching listeners; the final ValueChangedHandler call then notifies once.
            slotTypeController.ValueChanged += ValueChangedHandler;
            slotCoalitionController.ValueChanged += CoalitionChangedHandler;
            slotMainBodyController.ValueChanged += ValueChangedHandler;

            // In the demo build the type and coalition dropdowns are locked, and opening the force
            // dropdown runs DropdownSelectedHandler.
            if (GLOBALOVERRIDES.IS_DEMO)
            {
                slotTypeController.slotDropdown.interactable = false;
                slotCoalitionController.coalitionDropdown.interactable = false;
                WPUtils.SubscribeDropdown(dropdownTrigger, DropdownSelectedHandler);
            }

            ValueChangedHandler();
        }

        /// <summary>
        /// The panel calls this to demote a second Player. It notifies again, so the panel's
        /// handler re-enters for this slot.
        /// </summary>
        public void ChangeType(eCommanderSlotType slot)
        {
            slotTypeController.ChangeType(slot);
            ValueChangedHandler();
        }

        /// <summary>
        /// Runs when the force dropdown is opened in the demo. It calls SetActive on every
        /// DemoDropdownItemToggler under the list, except the one at position 1 when the slot is
        /// Player with NATO or AI_Medium with WARPAC; that toggler is left as it was.
        /// </summary>
        private void DropdownSelectedHandler(BaseEventData bed)
        {
            var toggles = slotMainBodyController.dropdownReplacer.GetComponentsInChildren<DemoDropdownItemToggler>();
            for(int i = 0; i < toggles.Length; i++)
            {
                bool isOrderBattalionJerk =
                    (slotType == eCommanderSlotType.Player && coalition == eCoalitions.NATO) ||
                    (slotType == eCommanderSlotType.AI_Medium && coalition == eCoalitions.WARPAC);

                if (i == 1 && isOrderBattalionJerk)           
                    continue;                
                
                toggles[i].SetActive();
            }
        }

        /// <summary>
        /// The force list depends on the coalition, so it is rebuilt, and its selection reset,
        /// before listeners read forceSetup.
        /// </summary>
        private void CoalitionChangedHandler()
        {
            slotMainBodyController.UpdateTFList(slotCoalitionController.coalition);
            ValueChangedHandler();
        }

        /// <summary>
        /// Raises the event before toggling visibility. A handler that calls ChangeType on another
        /// slot runs that slot's notification inside this one.
        /// </summary>
        private void ValueChangedHandler()
        {
            ValueChanged?.Invoke(this);
            slotCoalitionController.gameObject.SetActiveLazy(slotType != eCommanderSlotType.Closed);
            slotMainBodyController.gameObject.SetActiveLazy(slotType != eCommanderSlotType.Closed);
            tfHint.gameObject.SetActiveLazy(slotType != eCommanderSlotType.Closed);
        }
    }
}
