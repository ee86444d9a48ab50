/*
 * Same as ToMenuButton, except that without confirmation it first fades out the assigned fade
 * group over 0.33 s before bypassing the decision window.
 */
using meldefen.Fadeables;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PostBattleToMenuButton : ToMenuButton
    {
        public FadeGroup fadeGroup;
        
        protected override void ClickHandler()
        {
            if (askConfirmation)
            {
                ToMenuUserAction.active.ShowDecisionWindow();
            }
            else
            {
                fadeGroup.FadeOut(0.33f);
                ToMenuUserAction.active.BypassWindow();
            }
            
        }
    }   
}
