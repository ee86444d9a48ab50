/*
 * Maps a unit display type to the localization ID of its platoon-type label, as an extension
 * method callable as displayType.GetPlatoonTypeLocID(). Each listed type returns a fixed ID
 * string, and any other value throws.
 */
using System;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Localization
{
    public static class LocalizationUtils
    {
        public static string GetPlatoonTypeLocID(this eDisplayType displayType)
        {
            switch (displayType)
            {
                case eDisplayType.Armored:
                    return "LS_UnitDesc_PltType_Armored";
                case eDisplayType.EngArmor:
                    return "LS_UnitDesc_PltType_EngArmored";
                case eDisplayType.Mechanized:
                    return "LS_UnitDesc_PltType_Mechanized";
                case eDisplayType.Motorized:
                    return "LS_UnitDesc_PltType_Motorized";
                case eDisplayType.Recon:
                    return "LS_UnitDesc_PltType_Recon";
                // Attack helicopters use the plain Helo ID.
                case eDisplayType.AtkHelo:
                    return "LS_UnitDesc_PltType_Helo";
                case eDisplayType.ReconHelo:
                    return "LS_UnitDesc_PltType_ReconHelo";
                case eDisplayType.Artillery:
                    return "LS_UnitDesc_PltType_Artillery";
                case eDisplayType.AntiAir:
                    return "LS_UnitDesc_PltType_AntiAir";
                // SAM shares the AntiAir ID, so both types show the same label.
                case eDisplayType.SAM:
                    return "LS_UnitDesc_PltType_AntiAir";
                case eDisplayType.MLRS:
                    return "LS_UnitDesc_PltType_MLRS";
                case eDisplayType.Command:
                    return "LS_UnitDesc_PltType_Command";
                case eDisplayType.Supply:
                    return "LS_UnitDesc_PltType_Supply";
                case eDisplayType.Mortar:
                    return "LS_UnitDesc_PltType_Mortar";
                case eDisplayType.Engineer:
                    return "LS_UnitDesc_PltType_Engineer";
                case eDisplayType.AntiTank:
                    return "LS_UnitDesc_PltType_AntiTank";
                // MDTransport maps to the generic Transport ID.
                case eDisplayType.MDTransport:
                    return "LS_UnitDesc_PltType_Transport";
                case eDisplayType.SupplyHelo:
                    return "LS_UnitDesc_PltType_SupplyHelo";
                case eDisplayType.TransportHelo:
                    return "LS_UnitDesc_PltType_TransportHelo";
                // Any value without a case, including enum members added later, throws a
                // UnityException naming the type instead of returning a fallback ID.
                default:
                    throw new UnityException("Localization Exception: No locID found for type " + displayType.ToString());
            }
        }
    }
}
