/*
 * Reports met after the tutorial message panel's button is pressed. Activation hands the panel a
 * handler that sets a flag, and the condition check reads that flag.
 */
using meldefen.Regiments.GUI;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.MissionScript
{
    public class UIFocusButtonCondition : MBCondition, ICondition
    {
        private bool wasButtonPressed;

        public UIFocusButtonCondition() : base(null)
        {
            wasButtonPressed = false;

            this.conditionCheck = new Func<bool>(() => wasButtonPressed);
        }

        public override void Activate()
        {
            base.Activate();

            TutorialMessagePanel.active.SetButton(
                ButtonPressedHandler);
            
        }

        private void ButtonPressedHandler()
        {
            // The flag is never cleared, so one press keeps the condition met.
            this.wasButtonPressed = true;
        }
    }
}
