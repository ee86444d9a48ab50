/*
 * Pairs a removed unit with the platoon and commander credited with killing it, for unit removal
 * events; the squads handler treats a missing instance of this data differently from a present
 * one.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Platoons
{
    //the data passed to event when a unit is removed
    public class UnitDeathEventData
    {
        public UnitCore loss;
        public PlatoonCore killer;
        public Commander killingCmdr;

        public UnitDeathEventData(UnitCore loss, PlatoonCore killer, Commander killingCmdr)
        {
            this.loss = loss;
            this.killer = killer;
            this.killingCmdr = killingCmdr;
        }
    }
}
