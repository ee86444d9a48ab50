/*
 * Activates its object only for platoons on the active player's side, and checks again whenever
 * the object gets a new parent.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHideIfEnemy : WorldUIModulePlatoonLinked
    {
        protected void OnTransformParentChanged()
        {
            // Re-runs the inherited OnEnable before platoon is read; if no platoon is found, the
            // active state stays as it is.
            OnEnable();

            if (NullChecks.isNull(platoon))
            {
                return;
            }

            if (platoon.side != GameQueries.activePlayer.side)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
