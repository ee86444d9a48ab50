/*
 * Names nineteen label marker parts, numbered from zero; three come in pairs with a matching
 * shadow or background value.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public enum ePltLabelMarker
    {
        TypeIcon, TypeIconShadow, TypeMod, AltMode, AllegianceMod, UnitCount,
        HPBar, HPBar_Lag, MoraleBar, ModeBar, ModeBarBkg, XPIcon, AimingBar, AimingBarBkg,
        HoldFireIcon, AmmoIcon, MainBarsBkg, CoverIcon, BoidCountIcons
    }
}
