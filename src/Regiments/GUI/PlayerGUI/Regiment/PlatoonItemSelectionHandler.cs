/*
 * Connects a platoon item to the base click handling. Clicks on an item whose platoon is not in
 * the field are ignored. A single click toggles the platoon in the active player's selection.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Cameras;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemSelectionHandler : PlatoonItemSelectionHandlerBase
    {
        public PlatoonItem item;

        //---

        protected override PlatoonCore platoon => item.pai.platoon;

        //---

        protected override void ClickHandler()
        {
            if (!item.pai.isPltActive) return;

            base.ClickHandler();
        }

        protected override void SelectPlatoon()
        {
            // The shift modifier state is only passed to Add; removing a platoon ignores it.
            var mod = SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld() == true;

            if (GameQueries.activePlayer.selection.Contains(platoon))
            {
                GameQueries.activePlayer.selection.Remove(platoon);
            }
            else
            {
                GameQueries.activePlayer.selection.Add(platoon, mod);
            }
        }
    }
}
