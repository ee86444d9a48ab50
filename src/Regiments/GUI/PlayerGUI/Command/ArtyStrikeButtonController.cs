/*
 * Limits the artillery-strike button to non-null platoons whose parameters mark them as artillery,
 * and shows its context marker while the artillery-attack user action has context.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class ArtyStrikeButtonController : RestrictedButtonController
    {
        protected override bool IsValidPlatoon( PlatoonCore plt )
        {
            return NullChecks.isNotNull( plt ) && plt.parameters.isArtillery;
        }

        protected override bool IsInContext()
        {
            return ArtilleryAttackUserAction.instance.hasContext;
        }
    }
}
