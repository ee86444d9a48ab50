/*
 * Each frame, enables the Image on this object only when the platoon is on the active player's
 * side.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHideImageIfEnemy : WorldUIModulePlatoonLinked
    {
        protected Image icon;

        protected override void Start()
        {
            base.Start();
            icon = GetComponent<Image>();
        }

        private void Update() 
        {
            icon.enabled = platoon.side == GameQueries.activePlayer.side;
        }
    }
}
