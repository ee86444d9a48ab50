/*
 * Limits the attack button to platoons that can fire directly, and shows its context marker while
 * the attack-move user action has context.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class AttackButtonController : RestrictedButtonController
    {
        protected override bool IsValidPlatoon( PlatoonCore plt )
        {
            // A platoon qualifies only if it is non-null, its display type is neither Artillery
            // nor MLRS, it is not a supply unit and it has at least one weapon system.
            return NullChecks.isNotNull( plt ) && ( plt.displayType != eDisplayType.Artillery &&
                                                    plt.displayType != eDisplayType.MLRS &&
                                                    !plt.parameters.isSupply &&
                                                    plt.weapons.weaponSystems.Count != 0
                                                );
        }

        protected override bool IsInContext()
        {
            return AttackMoveUserAction.instance.hasContext;
        }
    }
}
