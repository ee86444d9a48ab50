using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments
{
    /// This component is attached to Zone objects in Game Scene and hanles the thick section of
    /// GUI related to the Zone object.
    ///-----------------------------------------------------
    public class ZonePresentation : PresentationBase
    {
        //The core controller
        //------------------------
        public ZoneCore zone;

        // Used to determine which side can see this zone in the composition.
        public eSides sideVisibleTo = eSides.White; //Default : visible to both

        /// <summary>
        /// Checks run in order: a manual override wins over everything, then an inactive zone or
        /// the global hide flag hides it, and only then is side visibility considered.
        /// </summary>
        protected override bool RenderingCheck()
        {
            //If a manual override mode is on
            if(manualOverride != eManualOverride.None) {
                return ManualOverrideCheck();
            }

            if (!zone.isActive) //return if invisible
                return false;

            if(RENDERINGOVERRIDES.HIDE_ZONES) { return false; }

            // White means both sides see the zone; any other side shows it only to the active
            // player of that side.
            if(sideVisibleTo == eSides.White) //zone is visible to both
                return true;

            //Checks if this is a friendly zone
            ///---------------------------------------------
            return GameQueries.activePlayer.side == sideVisibleTo;
        }

    }
}
