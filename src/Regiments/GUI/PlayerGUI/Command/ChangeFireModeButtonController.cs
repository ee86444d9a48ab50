/*
 * Offers the fire-mode command for the same direct-fire platoons as the attack button, and lights
 * its context marker while any selected platoon is on HoldFire.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class ChangeFireModeButtonController : RestrictedButtonController
    {
        protected override bool IsValidPlatoon( PlatoonCore plt )
        {
            return NullChecks.isNotNull( plt ) && ( plt.displayType != eDisplayType.Artillery &&
                                                    plt.displayType != eDisplayType.MLRS &&
                                                    !plt.parameters.isSupply &&
                                                    plt.weapons.weaponSystems.Count != 0
                                                );
        }

        protected override bool IsInContext()
        {
            // Any returns false on an empty selection, so an empty selection never counts as in
            // context.
            return GameQueries.activePlayer.selection.list.Any( p => p.fireMode.currentMode == eFireMode.HoldFire );
        }
    }
}
