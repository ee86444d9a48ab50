/*
 * Drives a node zone's world label. Setup binds the zone, sets the localized name and subscribes
 * to the zone core. Each frame, Update colors the text to the allegiance, fades a capture
 * highlight, and shows the lock and extra icons for zones the player's side does not own.
 */
using meldefen.Regiments.Zones;
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class NodeZoneLabel : ZoneLabelBase
    {
        //canvas label fields

        [SerializeField]
        protected TextMeshProUGUI label;
        [SerializeField]
        protected L10NTextReplacer locTR;
        protected NodeZone objZone;

        [SerializeField]
        protected GameObject lockIcon;

        [SerializeField]
        protected Image extraIcon;

        [SerializeField]
        protected IndependentFadeableCanvasGroup capHighlightIfcg;

        public void Setup(NodeZone objZone)
        {
            this.objZone = objZone;

            locTR.SetID(objZone.core.locIDs);//set name text

            Subscribe(objZone.core);
        }

        /// <summary>
        /// Assumes Setup has already run, because objZone is read without a null check.
        /// </summary>
        protected virtual void Update()
        {
            //update color
            label.color = objZone.core.allegiance.allegianceColor._SwitchAlpha(1f);

            bool belongsToPlayer = objZone.core.allegiance.BelongsTo(GameQueries.activePlayer.side);

            // && binds tighter than ||. The highlight shows when an owned zone is being
            // decaptured, or when any capture is under way while the dominant side is White.
            if(belongsToPlayer && objZone.state == CapturableZone.eFlagStates.Decapturing 
                || objZone.state == CapturableZone.eFlagStates.Capturing && objZone.dominantSide==eSides.White)
            {
                capHighlightIfcg.FadeIn(0.25f);
            }
            else
            {
                capHighlightIfcg.FadeOut(0.25f);
            }



            if(belongsToPlayer)
            {
                lockIcon.SetActiveLazy(false);
                extraIcon.enabled = false;
            }
            else
            {
                // On a zone not owned by the player's side, the lock marks a node that Blue cannot
                // capture.
                lockIcon.SetActiveLazy(!objZone.isCapturableByBlue);
                extraIcon.enabled = true;
            }






        }
    }
}
