/*
 * Drives a capturable zone's world label. Setup binds the zone, sets the localized name and
 * subscribes to the zone core. After that, Update recolors the text to the zone's allegiance and
 * fades a capture highlight in or out. It also shows an extra icon only on zones the active
 * player's side does not hold.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class CapturableZoneLabel : ZoneLabelBase
    {
        //canvas label fields

        [SerializeField]
        protected TextMeshProUGUI label;
        [SerializeField]
        protected L10NTextReplacer locTR;
        protected CapturableZone objZone;

        [SerializeField]
        protected Image extraIcon;

        [SerializeField]
        protected IndependentFadeableCanvasGroup capHighlightIfcg;

        /// <summary>
        /// Must run before the first Update, because Update dereferences objZone without a null
        /// check.
        /// </summary>
        public void Setup(CapturableZone objZone)
        {
            this.objZone = objZone;

            locTR.SetID(objZone.core.locIDs);//set name text

            Subscribe(objZone.core);
        }

        protected virtual void Update()
        {
            //update color
            label.color = objZone.core.allegiance.allegianceColor._SwitchAlpha(1f);

            var playerSide = GameQueries.activePlayer.side;

            bool belongsToPlayer = objZone.core.allegiance.BelongsTo(playerSide);

            // && binds tighter than ||. The highlight shows when the player's own zone is being
            // decaptured, or when any capture is under way while the dominant side is White.
            if (belongsToPlayer && objZone.state == CapturableZone.eFlagStates.Decapturing
                || objZone.state == CapturableZone.eFlagStates.Capturing && objZone.dominantSide == eSides.White)
            {
                // Called every frame. IndependentFadeableCanvasGroup is expected to treat a
                // repeated fade toward the same target as continuing the fade.
                capHighlightIfcg.FadeIn(0.25f);
            }
            else
            {
                capHighlightIfcg.FadeOut(0.25f);
            }



            // The extra icon is visible exactly when the zone does not belong to the player's
            // side.
            if (belongsToPlayer)
            {
                extraIcon.enabled = false;
            }
            else
            {
                extraIcon.enabled = true;
            }



        }
    }
}
