/*
 * Activates its object only for platoons owned by the player, and checks again on every parent
 * change. If no platoon is found, the active state stays unchanged.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHideIfNotPlayer : WorldUIModulePlatoonLinked
    {
        protected void OnTransformParentChanged()
        {
            OnEnable();

            if (NullChecks.isNull(platoon))
            {
                return;
            }

            if (!platoon.isPlayerPlatoon)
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
