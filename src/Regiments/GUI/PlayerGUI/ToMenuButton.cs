/*
 * Returns to the menu through ToMenuUserAction, either via its confirmation window or, when
 * askConfirmation is false, by bypassing that window.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class ToMenuButton : ButtonBase
    {
        public bool askConfirmation = true;
        protected override void ClickHandler()
        {
            if (askConfirmation)
            {
                ToMenuUserAction.active.ShowDecisionWindow();
            }
            else
            {
                ToMenuUserAction.active.BypassWindow();
            }
        }
    }   
}
