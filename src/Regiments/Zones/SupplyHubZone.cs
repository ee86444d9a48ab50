/*
 * Supply hub zone that registers in the manager's supply list and lets callers draw supply points
 * through it.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    /// <summary>
    /// A place to refill your supplies and regain strength.
    /// </summary>
    public class SupplyHubZone : GameplayZoneBase
    {
        #region Zone

        protected override void RegisterWithManager()
        {
            ZoneManager.active.supplyZones.Add(this);
        }

        protected override void UnregisterWithManager()
        {
            ZoneManager.active.supplyZones.Remove(this);
        }

        /// <summary>
        /// The hub holds no stock of its own; every request is passed to the active player's supply
        /// pool, whichever platoon asks.
        /// </summary>
        public bool TryConsumeSupplyPoints(float requestedPoints, out float actuallyConsumed)
        {
            return GameQueries.activePlayer.supplyPoints.TryConsumeSupplyPoints(requestedPoints, out actuallyConsumed);
        }

        #endregion
    }
}
