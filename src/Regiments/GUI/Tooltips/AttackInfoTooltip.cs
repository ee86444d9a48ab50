/*
 * Fills a hover tooltip for an attack by the active player's selection on a target platoon. It
 * shows the range from the nearest selected platoon and the target's cover bonus. For fully
 * identified targets it also shows the best armour-piercing value against the target's armour on
 * the struck facing. Show drives the path: it calls GetClosestRange, then GetBestAP, then
 * GetTargetArmor, and their results feed the penetration chance. The line is tinted by whether the
 * chosen warhead is HEAT.
 */
using System.Linq;

using meldefen.Localization;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Regiments.UserActions;

using MoreLinq;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.Tooltips
{
public class AttackInfoTooltip : TooltipBase
{
    private static SceneSingletonAccessor<AttackInfoTooltip> ia = new SceneSingletonAccessor<AttackInfoTooltip>();

    public static AttackInfoTooltip instance => ia.instance;

    public L10NTextReplacer range;

    public L10NTextReplacer toPen;

    public L10NTextReplacer cover;

    public Color apColor;

    public Color heatColor;

    public void Show( PlatoonCore targetPlt )
    {
        // Hidden when there is no target, nothing is selected, or the GUI is toggled off.
        if( targetPlt.IsNull() || GameQueries.activePlayer.selection.Count == 0 || ToggleGUIUserAction.active.currentMode == ToggleGUIUserAction.eGUIToggleModes.None )
        {
            Hide();
            return;
        }

        Show();
        float rngToTarget = GetClosestRange( targetPlt );
        // Range and cover are set before the identification check, so they appear even for targets
        // that are only partly identified.
        float displayRange = rngToTarget * GLOBALS.FAKE_RANGE_SCALING;

        // The "0 " format rounds to a whole number and adds a trailing space, so 342.7 becomes
        // "343 " before the metre unit.
        range.SetID( displayRange.ToString( "0 " ), "LS_Measure_m" );

        // A CoverDefense modifier of 1.25 gives 25, i.e. a 25% bonus, and a modifier of 1 gives 0.
        var coverVal = ( targetPlt.modifiers.GetModifierValue( eModifierType.CoverDefense ) - 1f ) * 100f;
        cover.SetID( LocalizationManager.GetFormatString( "LS_AtkInfo_Cover", coverVal.ToString( " 0" ), "%" ) );

        // Don't show anything if ident is not full
        if( targetPlt.status.identifiedStatus.ident != eIdentification.Full )
        {
            toPen.SetID( "" );
            return;
        }

        int appropriateAP = GetBestAP( targetPlt, rngToTarget, out var isHEAT );
        int targetArmor = GetTargetArmor( targetPlt, isHEAT, out var hitDir );
        float percentToPenetrate = ProjectileQueries.ChanceToPenetrate( appropriateAP, targetArmor );

        // Below 2 the penetration line is cleared, which includes the 0 returned when the
        // selection has no projectiles.
        if( appropriateAP < 2 )
        {
            toPen.SetID( "" );
        }
        else
        {
            string extraTag = "";
            if( hitDir == eHitDirection.Side ) extraTag = LocalizationManager.GetString( "LS_SideArmor" );
            if( hitDir == eHitDirection.Rear ) extraTag = LocalizationManager.GetString( "LS_RearArmor" );

            toPen.SetID( LocalizationManager.GetFormatString( "LS_AtkInfo_AP", appropriateAP, targetArmor ), percentToPenetrate.ToString( " 0" ), "% ", extraTag );
        }

        toPen.text.color = isHEAT ? heatColor : apColor;
    }

    private int GetBestAP( PlatoonCore targetPlt, float range, out bool isHEAT )
    {
        // Get best player AP
        isHEAT = false;
        // Flattens every projectile link of every selected platoon and picks the one with the
        // highest AP at this range; that projectile's best warhead decides isHEAT.
        var playerProjs = GameQueries.activePlayer.selection.list
            .Select( plt => plt.weaponQueries.weapons.projectileLinks ).ToFlatList();
        if( playerProjs.Count == 0 )
            return 0;

        var pl = playerProjs.MaxBy( link => link.projectile.APAtRange( range ) );
        var warhead = pl.projectile.GetBestWarhead( range );

        if( pl == null || warhead == null )
            return 0;

        isHEAT = warhead.isHeat;
        return pl.projectile.APAtRange( range );
    }

    private int GetTargetArmor( PlatoonCore targetPlt, bool isHEAT, out eHitDirection dir )
    {
        // Facing is measured from the selection's centre of mass toward the target, not from any
        // single platoon.
        var ourRot = WPUtils.LookRotation( targetPlt.GetPosition() - GameQueries.activePlayer.selection.centerOfMass );
        dir = ProjectileQueries.DetermineHitDirection( targetPlt, ourRot );

        return targetPlt.damage.GetArmorAtDirection( dir, eHitArea.Max, isHEAT );
    }

    private float GetClosestRange( PlatoonCore targetPlt )
    {
        var tgtPos = targetPlt.GetPosition();
        // Min throws on an empty sequence; Show only gets here after checking that the selection
        // count is not zero.
        return GameQueries.activePlayer.selection.list.Min( plt => plt.DistanceTo( tgtPos ) );
    }
}

}
