/*
 * Orders platoons to retreat. Commands are always cleared, a player's platoon is also removed from
 * the active player's selection, and then a RetreatCommand is added.
 */
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    public class RetreatOrder : AbstractOrder
    {
        public RetreatOrder(PlatoonCore platoon) : base(platoon, false) { }

        public RetreatOrder(List<PlatoonCore> platoons) : base(platoons, false) { }

        protected override Command IssueToPlatoon(PlatoonCore platoon)
        {
            base.IssueToPlatoon(platoon);
            if (platoon.isPlayerPlatoon)
                GameQueries.activePlayer.selection.Remove(platoon);
            RetreatCommand rc = new RetreatCommand();
            platoon.ai.AddCommand(rc);
            return rc;
        }
    }
}
