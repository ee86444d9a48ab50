/*
 * Extension helpers for platoon icons: a focus test, and colour variants for selected and
 * unselected states.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI
{
    public static class PltIconUtilities
    {
        /// <summary>
        /// A platoon counts as focused when it is the cursor's player platoon (onlyPlayer) or first
        /// platoon (otherwise), or when an active drag selection reports it as focused with the
        /// same flag.
        /// </summary>
        public static bool IsFocused(this PlatoonCore platoon, bool onlyPlayer = true)
        {
            if (onlyPlayer && CursorData.active.playerPlatoon == platoon)
                return true;
            if(!onlyPlayer && CursorData.active.firstPlatoon == platoon)
                return true;
            if (SelectionUserAction.instance.isActiveDragSelection &&
                SelectionUserAction.instance.IsPltFocused(platoon, onlyPlayer))
                return true;
            return false;
        }

        public static Color GetDesaturatedColor(this Color sourceCol)
        {
            return ColorExtensions._AdjHSV(sourceCol, 1, 0.15f, 0.6f);
        }

        public static Color GetIconSelectionColor(this Color sourceCol, bool isSelected)
        {
            // Passes 1.1 to _Mult when selected and 0.7 otherwise.
            return ColorExtensions._Mult(sourceCol, isSelected ? 1.1f : 0.7f);
        }

        public static Color GetShadowSelectionColor(this Color sourceCol, bool isSelected)
        {
            if(isSelected)
                return ColorExtensions._AdjHSV(sourceCol, 1, 0.9f, 1.2f);
            // Unselected shadows keep the source colour unchanged.
            return sourceCol;
        }
    }
}
