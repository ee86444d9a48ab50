/*
 * Stores which side owns the zone and answers ownership questions for a side or a commander.
 */
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public class ZoneAllegiance : ZoneInfrastructureBase
    {
        [SerializeField] protected eSides side = eSides.White;

        public Color allegianceColor => SessionColors.active.GetSideColor(side);

        public eSides GetCurrentSide() => side;

        public bool BelongsTo(eSides side) => side == this.side;

        public bool BelongsTo(Commander toCommander) => side == toCommander.side;

        /// <summary>
        /// The side is stored before the core raises its change event, so handlers already read the
        /// new owner.
        /// </summary>
        public void SetAllegiance(eSides side)
        {
            this.side = side;
            core.OnAllegianceChange(side);
        }
    }
}
