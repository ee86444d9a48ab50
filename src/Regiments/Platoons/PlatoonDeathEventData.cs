/*
 * Carries the outcome of a platoon leaving play: an end-of-life state and the lost platoon, plus
 * the killer and killing commander when it was destroyed in combat.
 */
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Platoons
{
    //the data passed to event when a platoon is removed (or TBR'd)
    public class PlatoonDeathEventData
    {
        public ePltEOLState eolState;
        public PlatoonCore loss;
        public PlatoonCore killer;
        public Commander killingCmdr;

        public PlatoonDeathEventData(ePltEOLState eolState, PlatoonCore loss)
        {
            this.eolState = eolState;
            this.loss = loss;
        }

        /// <summary>
        /// Combat kills always get the Destroyed state; the other constructor leaves the killer and
        /// commander null.
        /// </summary>
        public PlatoonDeathEventData(PlatoonCore loss, PlatoonCore killer, Commander killingCmdr)
        {
            this.eolState = ePltEOLState.Destroyed;
            this.loss = loss;
            this.killer = killer;
            this.killingCmdr = killingCmdr;
        }
    }
}
