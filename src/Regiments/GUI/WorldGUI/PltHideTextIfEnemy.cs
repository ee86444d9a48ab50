/*
 * Each frame, enables the UnityEngine.UI Text on this object only when the platoon is on the
 * active player's side.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHideTextIfEnemy : WorldUIModulePlatoonLinked
    {
        protected Text text;

        protected override void Start()
        {
            base.Start();
            text = GetComponent<Text>();
        }

        private void Update() 
        {
            text.enabled = platoon.side == GameQueries.activePlayer.side;
        }
    }
}
