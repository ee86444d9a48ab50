
/*
 * Supplies the multi-select item's platoon to the shared selection handler. On select, it removes
 * that platoon from the active player's selection while the shift modifier key is held, and adds
 * it otherwise.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    using Platoons;

    public class MultiSelectPlatoonItemSelectionHandler : PlatoonItemSelectionHandlerBase
    {
        public MultiSelectPlatoonItem item;

        /// <summary>
        /// Reads the item's current platoon, which is null while the item is unused.
        /// </summary>
        protected override PlatoonCore platoon => item.platoon;

        protected override void SelectPlatoon()
        {
            if(KeyCodeExtensions.IsHeld(SettingsManager.active.controlsSettings.Keys_ShiftMod))
            {
                GameQueries.activePlayer.selection.Remove(platoon);
            }
            else
            {
                GameQueries.activePlayer.selection.Add(platoon);
            }
        }
    }
}
