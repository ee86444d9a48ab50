/*
 * Each frame, shows an icon while the platoon is in Special mode, but only if the platoon is on
 * the active player's side or its identification is not None.
 */
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltAltModeIcon : WorldUIModulePlatoonLinked
    {
        protected Image image;

        protected override void Start()
        {
            base.Start();
            image = GetComponent<Image>();
        }

        private void Update() 
        {
            bool isPlatooninSIDPV = platoon.side == GameQueries.activePlayer.side || platoon.status.identifiedStatus.ident != eIdentification.None;
            bool specialMode = platoon.mode.currentMode == ePltMode.Special;

            image.enabled = (specialMode && isPlatooninSIDPV);
        }
    }
}
