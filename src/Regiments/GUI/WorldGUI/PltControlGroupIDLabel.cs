/*
 * Shows the control group number of a player-owned platoon on its label. On enable it reads the
 * current group and subscribes to the add and remove events of ControlGroupUserAction. SetID
 * answers the add event by showing the number, and the remove handler clears it. Platoons not
 * owned by the player never subscribe and stay blank.
 */
using TMPro;
using UnityEngine;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltControlGroupIDLabel : WorldUIModulePlatoonLinked
    {
        protected TextMeshProUGUI text;

        private bool isBlocked;


        protected override void OnEnable()
        {
            base.OnEnable();

            text = GetComponent<TextMeshProUGUI>();
            text.text = "";

            // Stored so that OnDisable only unsubscribes what OnEnable subscribed.
            isBlocked = !platoon.isPlayerPlatoon;
            if (!isBlocked)
            {
                ControlGroupUserAction.active.PlatoonAddedEvent += ControlGroupAddHandler;
                ControlGroupUserAction.active.PlatoonRemovedEvent += ControlGroupRemoveHandler;

                // Covers a platoon already in a group when the label is enabled, since the events
                // only report later changes.
                if (ControlGroupUserAction.active.TryGetID(platoon, out int ID))
                {
                    SetID(ID);
                }
            }
        }

        private void OnDisable() 
        {
            if (!isBlocked)
            {
                ControlGroupUserAction.active.PlatoonAddedEvent -= ControlGroupAddHandler;
                ControlGroupUserAction.active.PlatoonRemovedEvent -= ControlGroupRemoveHandler;
            }
        }

        private void Update()
        {
            if (isBlocked) return;

            // Unselected platoons get white scaled by 0.8, a dimmer label.
            text.color = platoon.isSelected ? Color.white : Color.white._Mult(0.8f);
        }


        // EVENTS

        private void ControlGroupAddHandler(PlatoonCore plt, int ctrlGrpID)
        {
            // The events fire for any platoon, so each label filters for its own.
            if (plt == platoon)
            {
                SetID(ctrlGrpID);
            }
        }

        private void SetID(int ctrlGrpID)
        {
            text.enabled = true;
            text.text = ctrlGrpID.ToString();
        }

        private void ControlGroupRemoveHandler(PlatoonCore plt)
        {
            if (plt == platoon)
            {
                text.enabled = false;
                text.text = "";
            }
        }
    }
}
